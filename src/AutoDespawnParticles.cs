using UnityEngine;

public class AutoDespawnParticles : MonoBehaviour
{
    [SerializeField]
    protected ParticleSystem particleSystem;                // The particle system.
    protected PrefabPool<AutoDespawnParticles> pool;        //Reference to pool

    public ParticleSystem ParticleSystem => particleSystem;

    protected void Reset()
    {
        particleSystem = GetComponent<ParticleSystem>();
    }

    protected void Update()
    {
        // Checked every frame; a system that is not playing and has no live particles counts as
        // done, so it should be playing before the first Update.
        if (!particleSystem.IsAlive())
        {
            if (pool != null) //if object managed by pool object
            {
                pool.Despawn(this);
            }
            else //no pool managing this object!! Do destroy
            {
                Debug.LogError($"Missing Pool in {nameof(AutoDespawnParticles)}!");
                this.Destroy();
            }
        }
    }

    /// <summary>
    /// Call when spawning, before the first Update, or the effect finds no pool and destroys
    /// itself.
    /// </summary>
    public void Initialise(PrefabPool<AutoDespawnParticles> pool)
    {
        this.pool = pool;
    }
}
