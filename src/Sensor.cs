/*
 * Exposes a 2D collider's physics messages as C# events and keeps a bitmask of the layers it
 * touched during the latest physics step. FixedUpdate clears the mask, then the Stay callbacks set
 * one bit per touching layer, so the IsCollidingWith queries read contacts from that step. While
 * the game is paused, the mask is neither cleared nor filled. A list of colliders is kept ignored
 * against this collider and is reapplied whenever it changes or the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sensor : MonoBehaviour
{
    public delegate void CollisionEvent(Collision2D collision);

    public delegate void TriggerEvent(Collider2D collider);

    [SerializeField]
    private Collider2D collider;

    /// <summary>
    /// Bit n set means a collider on layer n was touching; for example, layers 8 and 9 give 0x300.
    /// </summary>
    private int collidingLayers;

    [SerializeField]
    private List<Collider2D> collidersToIgnore = new List<Collider2D>();

    public Collider2D Collider
    {
        get
        {
            return collider;
        }
    }

    public event CollisionEvent CollisionEnter;

    public event CollisionEvent CollisionExit;

    public event CollisionEvent CollisionStay;

    public event TriggerEvent TriggerEnter;

    public event TriggerEvent TriggerExit;

    public event TriggerEvent TriggerStay;

    private void OnEnable()
    {
        Reset();
        RefreshCollidersToIgnore();
    }

    private void OnDisable()
    {
        Reset();
    }

    /// <summary>
    /// Does nothing while collider is unassigned. OnEnable runs Reset first, which fills it, and
    /// then repeats this call.
    /// </summary>
    protected void Awake()
    {
        RefreshCollidersToIgnore();
    }

    private void FixedUpdate()
    {
        if (!GameManager.IsGamePaused)
        {
            Reset();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (this.TriggerEnter != null)
        {
            this.TriggerEnter(other);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (!GameManager.IsGamePaused)
        {
            collidingLayers |= 1 << other.gameObject.layer;
            if (this.TriggerStay != null)
            {
                this.TriggerStay(other);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (this.TriggerExit != null)
        {
            this.TriggerExit(other);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (this.CollisionEnter != null)
        {
            this.CollisionEnter(collision);
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (!GameManager.IsGamePaused)
        {
            collidingLayers |= 1 << collision.collider.gameObject.layer;
            if (this.CollisionStay != null)
            {
                this.CollisionStay(collision);
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (this.CollisionExit != null)
        {
            this.CollisionExit(collision);
        }
    }

    /// <summary>
    /// Clears the mask and takes collider from this object when it is unassigned.
    /// </summary>
    private void Reset()
    {
        collidingLayers = 0;
        if (collider == null)
        {
            collider = GetComponent<Collider2D>();
        }
    }

    private void RefreshCollidersToIgnore()
    {
        if (collider != null)
        {
            for (int i = 0; i < collidersToIgnore.Count; i++)
            {
                Physics2D.IgnoreCollision(collider, collidersToIgnore[i]);
            }
        }
    }

    public bool IsCollidingWith(GameLayers.Layer layer)
    {
        return (collidingLayers & layer.Mask) != 0;
    }

    public bool IsCollidingWithAny(int mask)
    {
        return (collidingLayers & mask) != 0;
    }

    /// <summary>
    /// True only when every bit of mask is present, so a mask of 0 is always true.
    /// </summary>
    public bool IsCollidingWithAll(int mask)
    {
        return (collidingLayers & mask) == mask;
    }

    public void AddColliderToIgnore(Collider2D collider)
    {
        collidersToIgnore.Add(collider);
        RefreshCollidersToIgnore();
    }

    /// <summary>
    /// Turns collision with the removed collider back on, then reapplies the list, so a collider
    /// listed twice stays ignored.
    /// </summary>
    public void RemoveColliderToIgnore(Collider2D collider)
    {
        collidersToIgnore.Remove(collider);
        if (this.collider != null)
        {
            Physics2D.IgnoreCollision(this.collider, collider, false);
        }
        RefreshCollidersToIgnore();
    }
}
