/*
 * Copies this object's arena radius and centre into the GameManager every physics step, and draws
 * that circle as a gizmo when selected.
 */
using UnityEngine;

public class ArenaBordersModifier : MonoBehaviour
{
    [SerializeField] protected GameManager gameManager;

    public float ArenaRadius = 0.0f;
    public Vector2 ArenaCentre = Vector2.zero;

    protected void FixedUpdate()
    {
        gameManager.ArenaRadius = ArenaRadius;
        gameManager.ArenaCentre = ArenaCentre;
    }

    protected void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(ArenaCentre, ArenaRadius);
    }
}
