/*
 * Tests the prefab pool system against scenes built in code. ScenePool makes a particles prefab, a
 * PoolsCollection prefab keyed Pool and two spawners that both list it, then looks up the typed
 * pool. The tests check that a key gets one collection, that each Spawn overload places and
 * parents instances, and that despawned instances are reset and reused. They also check how groups
 * and residual cleanup change the pool's child count, and that AutoDespawnParticles returns itself
 * to its pool or is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Prefab components of this assembly, one without a namespace and one in a namespace that another assembly also uses.</summary>
public class GlobalMarker : MonoBehaviour
{
}

namespace UnityEngine
{
    /// <summary>
    /// Used as a pooled prefab type in the second collection of
    /// TheSpawnerCreatesOneCollectionWithATypedPool.
    /// </summary>
    public class SharedNamespaceMarker : MonoBehaviour
    {
    }
}

namespace Tests
{
    public class PoolTests
    {
        /// <summary>
        /// Set inside the build callback so later lookups and Instantiate calls can reach the
        /// prefab.
        /// </summary>
        private static AutoDespawnParticles particlesPrefab;

        /// <summary>A scene with a ScenePoolsSpawner whose "Pool" collection holds one particles prefab.</summary>
        private static PrefabPool<AutoDespawnParticles> ScenePool(int precount)
        {
            Debug.Quiet = true;
            Engine.Reset();
            PrefabPool<AutoDespawnParticles> pool = null;
            Engine.Build(() =>
            {
                // The prefab sits at (1, 2), and despawned instances are expected back at this
                // position.
                var prefabObject = new GameObject("Particles", typeof(ParticleSystem), typeof(AutoDespawnParticles), typeof(PrefabPoolItem));
                prefabObject.transform.position = new Vector3(1f, 2f);
                particlesPrefab = prefabObject.GetComponent<AutoDespawnParticles>();
                // Wires the private particleSystem reference by reflection.
                TestGame.SetField(particlesPrefab, "particleSystem", prefabObject.GetComponent<ParticleSystem>());
                // The pool item points back at the prefab component it belongs to.
                prefabObject.GetComponent<PrefabPoolItem>().Prefab = particlesPrefab;
                Engine.MakePrefab(prefabObject);
                var collection = Engine.MakePrefab(new GameObject("Pool", typeof(PoolsCollection))).GetComponent<PoolsCollection>();
                TestGame.SetField(collection, "collectionKey", "Pool");
                collection.Pools.Add(new PrefabPoolData { PrefabPoolItem = prefabObject.GetComponent<PrefabPoolItem>(), Precount = precount });
                // Two spawners reference the same collection prefab, so the test can check that
                // only one collection is made.
                for (int i = 0; i < 2; i++)
                {
                    var spawner = new GameObject("Spawner", typeof(ScenePoolsSpawner)).GetComponent<ScenePoolsSpawner>();
                    TestGame.SetField(spawner, "poolsCollectionPrefabs", new List<PoolsCollection> { collection });
                }
            });
            // The lookup follows Build, once the spawners have had their turn.
            pool = GamePools.GetPoolsCollection("Pool").GetPrefabPool(particlesPrefab);
            return pool;
        }

        [Fact]
        public void TheSpawnerCreatesOneCollectionWithATypedPool()
        {
            PrefabPool<AutoDespawnParticles> pool = ScenePool(3);
            Assert.Single(Object.FindObjectsOfType<PoolsCollection>());
            // Precount 3 yields three instances as children of the pool's transform.
            Assert.Equal(3, pool.PoolTransform.childCount);
            // A pool typed to AutoDespawnParticles is not returned for a Transform key.
            Assert.Null(GamePools.GetPoolsCollection("Pool").GetPrefabPool<Transform>(particlesPrefab.transform));
            // With false as the second argument, a missing key returns null.
            Assert.Null(GamePools.GetPoolsCollection("Missing", false));

            PoolsCollection original = GamePools.GetPoolsCollection("Pool");
            PoolsCollection other = null;
            Engine.Build(() =>
            {
                // A second collection keyed Pool must leave the first one registered.
                TestGame.SetField(new GameObject("Duplicate", typeof(PoolsCollection)).GetComponent<PoolsCollection>(), "collectionKey", "Pool");
                other = new GameObject("Other", typeof(PoolsCollection)).GetComponent<PoolsCollection>();
                TestGame.SetField(other, "collectionKey", "Other");
                foreach (System.Type type in new[] { typeof(Transform), typeof(SharedNamespaceMarker), typeof(GlobalMarker) })
                {
                    var item = Engine.MakePrefab(new GameObject(type.Name, typeof(PrefabPoolItem))).GetComponent<PrefabPoolItem>();
                    // Transform pools use the item's own transform; the other types are added as
                    // new components.
                    item.Prefab = type == typeof(Transform) ? item.transform : item.gameObject.AddComponent(type);
                    other.Pools.Add(new PrefabPoolData { PrefabPoolItem = item, Precount = 1 });
                }
            });
            // The new collections are checked after one frame.
            Engine.Frame(0.01f);
            Assert.Same(original, GamePools.GetPoolsCollection("Pool"));
            // Other ends with three children, one for each pool added.
            Assert.Equal(3, other.transform.childCount);
            Assert.NotNull(other.GetPrefabPool(other.Pools[2].PrefabPoolItem.GetComponent<GlobalMarker>()));
        }

        [Fact]
        public void EverySpawnOverloadPlacesTheInstanceAndDespawnResetsIt()
        {
            PrefabPool<AutoDespawnParticles> pool = ScenePool(1);
            var parent = new GameObject("Parent").transform;
            var at = new Vector3(5f, 6f);
            Quaternion turn = Quaternion.Euler(0f, 0f, 90f);
            // Nine overloads draw from a pool of precount 1, so most of these instances are
            // created on demand.
            var spawned = new[]
            {
                pool.Spawn(), pool.Spawn(parent), pool.Spawn(at), pool.Spawn(turn), pool.Spawn(parent, at),
                pool.Spawn(parent, turn), pool.Spawn(at, turn), pool.Spawn(parent, at, turn), pool.Spawn((Transform)null)
            };
            Assert.All(spawned, s => Assert.True(s.gameObject.activeSelf));
            Assert.Equal(pool.PoolTransform, spawned[0].transform.parent);
            Assert.Equal(parent, spawned[1].transform.parent);
            Assert.Equal(at, spawned[2].transform.position);
            // Position and rotation alone keep the pool transform as parent; only an explicit null
            // parent places the instance at the root.
            Assert.Equal(pool.PoolTransform, spawned[6].transform.parent);
            Assert.True(turn == spawned[7].transform.rotation && parent == spawned[7].transform.parent && at == spawned[7].transform.position);
            Assert.Null(spawned[8].transform.parent);

            pool.Despawn(spawned[2]);
            Assert.False(spawned[2].gameObject.activeSelf);
            // Despawn restores the prefab's position (1, 2), reparents the instance under the pool
            // and deactivates it.
            Assert.Equal(new Vector3(1f, 2f), spawned[2].transform.position);
            Assert.Equal(pool.PoolTransform, spawned[2].transform.parent);
            // The only pooled instance is handed out again.
            Assert.Same(spawned[2], pool.Spawn());
        }

        [Fact]
        public void GroupsReusePooledInstancesAndDespawnAllAndDestroyResidualsEmptyThePool()
        {
            PrefabPool<AutoDespawnParticles> pool = ScenePool(3);
            var group = new AutoDespawnParticles[5];
            var parent = new GameObject("Parent").transform;
            // Precount is 3 but five are requested, so all five end under parent and the pool
            // transform is left empty.
            pool.SpawnGroup(5, parent, group);
            Assert.All(group, g => Assert.Equal(parent, g.transform.parent));
            Assert.Equal(0, pool.PoolTransform.childCount);

            pool.DespawnAll();
            // DespawnAll brings all five back, including the two made beyond the precount.
            Assert.Equal(5, pool.PoolTransform.childCount);
            pool.SpawnGroup(2);
            pool.DestroyResidualInstances();
            Engine.Frame(0.01f);
            // SpawnGroup(2) with no parent leaves two spawned instances under the pool. The three
            // still pooled are destroyed at the end of the frame, which leaves 2 children.
            Assert.Equal(2, pool.PoolTransform.childCount);

            var warnings = new List<string>();
            Debug.Logged += warnings.Add;
            // Despawning the same instance twice logs a warning that begins with Despawn failed!.
            pool.Despawn(group[4]);
            pool.Despawn(group[4]);
            Debug.Logged -= warnings.Add;
            Assert.Contains(warnings, w => w.StartsWith("[Warning] Despawn failed!"));
        }

        [Fact]
        public void ParticlesReturnThemselvesToThePoolOnceDoneOrDestroyWithoutOne()
        {
            PrefabPool<AutoDespawnParticles> pool = ScenePool(1);
            AutoDespawnParticles particles = pool.Spawn();
            particles.Initialise(pool);
            // After 1.1 s the system has stopped emitting but stays active. After another 0.5 s it
            // has returned itself to the pool, which deactivates it.
            Engine.Frame(0.5f);
            Engine.Frame(0.6f);
            Engine.Frame(0.01f);
            Assert.False(particles.ParticleSystem.isEmitting);
            Assert.True(particles.gameObject.activeSelf);
            Engine.Frame(0.5f);
            Engine.Frame(0.01f);
            Assert.False(particles.gameObject.activeSelf);

            // Instantiated outside any pool, the copy has no pool to return to and is destroyed.
            // The == null check relies on Unity's overloaded equality for destroyed objects.
            AutoDespawnParticles orphan = Object.Instantiate(particlesPrefab);
            Engine.Frame(1.1f);
            Engine.Frame(0.6f);
            Engine.Frame(0.01f);
            Assert.True(orphan == null);
        }
    }
}
