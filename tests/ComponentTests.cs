/*
 * Tests the component plumbing: YObject registration of YBehaviours, the Singleton base,
 * PrefabInstantiator with ConfiguredOnSpawn, and Sensor contact tracking with GameLayers masks.
 * TestPlayer, TestSingleton and Configured are minimal subclasses that give the generic bases
 * concrete types. Configured records the arguments it was initialised with so they can be compared
 * with what the instantiator passed. Each test first resets Engine or builds a TestGame, and it
 * advances frames before checking results that depend on them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TestPlayer : PlayerController
    {
    }

    public class TestSingleton : Singleton<TestSingleton>
    {
    }

    public class Configured : ConfiguredOnSpawn
    {
        /// <summary>
        /// Filled by Initialise so the test can compare it with PrefabInstantiator.Parameters.
        /// </summary>
        public object[] Arguments;

        /// <summary>
        /// Declares two int parameters named P0 and P1. The instantiator test passes three values
        /// and then one, and only the one-value case throws.
        /// </summary>
        public override Type GetConfigurationParameterType(int paramIndex) { return typeof(int); }

        public override string GetConfigurationParameterName(int paramIndex) { return "P" + paramIndex; }

        public override int ConfigurationParametersCount { get { return 2; } }

        public override void Initialise(params object[] args)
        {
            // The base runs before the arguments are stored.
            base.Initialise(args);
            Arguments = args;
        }
    }

    public class ComponentTests
    {
        [Fact]
        public void YBehavioursRegisterInTheirYObjectsTypedSlot()
        {
            new TestGame().PlayTo(2);
            PlayerController player = GameManager.GetPlayer(0);
            YObject yObject = player.gameObject.GetYObject();
            Assert.Same(player.YObject, yObject);
            Assert.Same(player, yObject.PlayerController);
            YObject found;
            Assert.True(YObjectManager.TryGetYObject(player.gameObject, out found));

            // A second YObject added to the same GameObject is gone after one frame, and the first
            // one stays registered.
            player.gameObject.AddComponent<YObject>();
            Engine.Frame(0.01f);
            Assert.Single(player.GetComponents<YObject>());
            Assert.Same(yObject, player.gameObject.GetYObject());

            UnityEngine.Object.Destroy(player.gameObject);
            Engine.Frame(0.01f);
            // After destruction the lookup returns null rather than the old YObject.
            Assert.Null(player.gameObject.GetYObject());

            var extra = new GameObject("Extra", typeof(Rigidbody2D), typeof(TestPlayer)).GetComponent<TestPlayer>();
            YObject extraObject = extra.gameObject.GetYObject();
            // A new GameObject with a PlayerController subclass has a YObject whose
            // PlayerController slot already holds it.
            Assert.Same(extra, extraObject.PlayerController);
            // The slot is taken, so registering a second TestPlayer fails; unregistering the first
            // empties the slot.
            Assert.False(extraObject.RegisterYBehaviour(extra.gameObject.AddComponent<TestPlayer>()));
            Assert.True(extraObject.UnregisterYBehaviour(extra));
            Assert.Null(extraObject.PlayerController);
        }

        [Fact]
        public void SingletonsFindOrCreateTheirInstanceAndDestroyDuplicates()
        {
            Debug.Quiet = true;
            Engine.Reset();
            TestSingleton created = TestSingleton.Instance;
            // An instance created on demand is named after the full type name with a "
            // [Singleton]" suffix.
            Assert.Equal("Tests.TestSingleton [Singleton]", created.gameObject.name);
            Engine.Build(() => new GameObject("Duplicate", typeof(TestSingleton)));
            // After one frame only the first instance remains and Instance still returns it.
            Engine.Frame(0.01f);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<TestSingleton>());
            Assert.Same(created, TestSingleton.Instance);

            UnityEngine.Object.Destroy(created.gameObject);
            Engine.Frame(0.01f);
            // Once the instance is destroyed, Instance is null rather than a new object; a
            // component added afterwards becomes the instance without a frame.
            Assert.Null(TestSingleton.Instance);
            var next = new GameObject("Next", typeof(TestSingleton)).GetComponent<TestSingleton>();
            Assert.Same(next, TestSingleton.Instance);
        }

        [Fact]
        public void PrefabInstantiatorInstantiatesAndConfiguresItsPrefab()
        {
            Debug.Quiet = true;
            Engine.Reset();
            var prefab = Engine.MakePrefab(new GameObject("Configured", typeof(Configured)).GetComponent<Configured>());
            var instantiator = new GameObject("Instantiator", typeof(PrefabInstantiator)).GetComponent<PrefabInstantiator>();
            instantiator.Prefab = prefab;
            // Three values against two declared parameters are accepted, and the stored arguments
            // equal all three.
            instantiator.Parameters = new object[] { 1, "two", 3.0 };
            Engine.Frame(0.01f);
            Assert.NotSame(prefab, instantiator.Instance);
            Assert.Equal(instantiator.Parameters, ((Configured)instantiator.Instance).Arguments);
            Assert.True(instantiator.Instance.gameObject.activeInHierarchy);

            var tooFew = new GameObject("TooFew", typeof(PrefabInstantiator)).GetComponent<PrefabInstantiator>();
            tooFew.Prefab = prefab;
            tooFew.Parameters = new object[] { 1 };
            // One value is fewer than the two declared; the ArgumentException comes out of the
            // frame that instantiates.
            Assert.Throws<ArgumentException>(() => Engine.Frame(0.01f));
        }

        [Fact]
        public void SensorReportsEventsAndTouchedLayersAndIgnoresColliders()
        {
            Debug.Quiet = true;
            Engine.Reset();
            Engine.SetLayerName(8, "Interaction");
            Engine.SetLayerName(9, "Damage");
            // Layer 9 stops colliding with layer 3, so the Damage mask lacks bit 3 but keeps layer
            // 0, and bit 31 is clear too.
            Physics.IgnoreLayerCollision(9, 3);
            Assert.Equal(9, GameLayers.Damage.Value);
            Assert.Equal(1 << 8, GameLayers.Interaction.Mask);
            int mask = GameLayers.GetCollisionMask(GameLayers.Damage);
            Assert.Equal(0, mask & (1 << 3));
            Assert.NotEqual(0, mask & 1);
            Assert.Equal(0, mask & (1 << 31));

            GameObject self = new GameObject("Self", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Sensor));
            GameObject other = new GameObject("Other", typeof(Rigidbody2D), typeof(CircleCollider2D));
            other.layer = 9;
            // At 0.8 apart the two default circle colliders overlap, so two physics frames give
            // exactly one enter.
            other.transform.position = new Vector3(0.8f, 0f);
            var sensor = self.GetComponent<Sensor>();
            string events = "";
            sensor.CollisionEnter += c => events += "enter " + c.gameObject.name + ";";
            sensor.CollisionExit += c => events += "exit;";
            sensor.TriggerEnter += c => events += "trigger " + c.name + ";";
            Engine.Frame(0.02f);
            Engine.Frame(0.02f);
            Assert.Equal("enter Other;", events);
            Assert.True(sensor.IsCollidingWith(GameLayers.Damage));
            // ORing with 0 leaves the Damage mask unchanged.
            Assert.True(sensor.IsCollidingWithAll(GameLayers.Damage.Mask | 0));
            Assert.False(sensor.IsCollidingWithAny(GameLayers.Interaction.Mask));

            // Ignoring the touching collider raises an exit on the next frame, and no longer
            // ignoring it raises a new enter.
            sensor.AddColliderToIgnore(other.GetComponent<Collider2D>());
            Engine.Frame(0.02f);
            Assert.Equal("enter Other;exit;", events);
            Assert.False(sensor.IsCollidingWith(GameLayers.Damage));
            sensor.RemoveColliderToIgnore(other.GetComponent<Collider2D>());
            Engine.Frame(0.02f);
            Assert.Equal("enter Other;exit;enter Other;", events);

            GameObject trigger = new GameObject("Trigger", typeof(CircleCollider2D));
            trigger.GetComponent<CircleCollider2D>().isTrigger = true;
            trigger.layer = 8;
            // A trigger on layer 8 reaches TriggerEnter, not CollisionEnter, and marks the
            // Interaction layer as touched.
            Engine.Frame(0.02f);
            Engine.Frame(0.02f);
            Assert.EndsWith("trigger Trigger;", events);
            Assert.True(sensor.IsCollidingWith(GameLayers.Interaction));
        }
    }
}
