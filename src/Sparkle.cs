/*
 * Places the sparkle at a random whole-number position, with x from -30 to 29 and y from -16 to
 * 15, and picks animation ID 0 to 4.
 */
using UnityEngine;

public class Sparkle : MonoBehaviour
{
    [SerializeField] private Animator spriteAnimator;

    private void Awake()
    {
        if (spriteAnimator == null)
        {
            spriteAnimator = GetComponent<Animator>();
        }

        float x = Random.Range(-30, 30);
        float y = Random.Range(-16, 16);
        transform.position = new Vector3(x, y, 0.0f);
    }

    private void Start()
    {
        spriteAnimator.SetInteger("ID", Random.Range(0, 5));
    }
}
