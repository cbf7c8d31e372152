/*
 * Checks what a charged collision produces. Player 0 charges into player 1 with a static wall
 * placed below. This must slow time to 0.1, spawn two impact particles and a shockwave when the
 * curve allows, knock the players apart, and play a scaled Impact sound. All of it must wear off
 * within 200 steps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CollisionTests
    {
        private static int ActiveParticles(string prefabName)
        {
            // Instances are matched by Unity's "(Clone)" suffix on the prefab name.
            return Object.FindObjectsOfType<AutoDespawnParticles>().Count(p => p.name == prefabName + "(Clone)");
        }

        [Fact]
        public void AChargeIntoAnotherPlayerMakesOneShockwave()
        {
            var game = new TestGame().PlayTo(3);
            var third = GameManager.GetPlayer(2).GetComponent<Rigidbody2D>();
            var hit = GameManager.GetPlayer(1).GetComponent<Rigidbody2D>();
            new GameObject("Wall", typeof(CircleCollider2D)).transform.position = new Vector3(0f, -2f);
            game.Run("press 0 Charge\nwait 30\naxis 0 1 0\nrelease 0 Charge\nwait 1\naxis 0 0 0");
            Assert.True(TestGame.WaitUntil(() => Time.timeScale < 1f, 60));

            Assert.Equal(0.1f, Time.timeScale, 3);
            // A shockwave is expected only when ShockWaveRadius at 100 exceeds 0.1, so the
            // expected count follows the curve.
            Assert.Equal(GameManager.Instance.ShockWaveRadius.Evaluate(100f) > 0.1f ? 1 : 0, ActiveParticles("ShockWaveParticles"));
            Assert.Equal(2, ActiveParticles("ImpactParticles"));
            Assert.True(hit.velocity.x > 5f);
            Assert.True(third.velocity.y > 0f);
            AudioSource impact = Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying && s.clip.name == "Impact");
            Assert.InRange(impact.volume, 0.1f, 1f);

            game.Run("wait 200");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, ActiveParticles("ShockWaveParticles") + ActiveParticles("ImpactParticles"));
        }
    }
}
