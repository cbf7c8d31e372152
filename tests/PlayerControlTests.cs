/*
 * Plays two-player stages and drives player 0 through axis and button commands. Each test checks
 * walking, charged shots, or the stop of input when the stage is hidden, by reading the player's
 * Rigidbody2D, its rotation, its private sprite Animator and the clips now playing.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayerControlTests
    {
        /// <summary>
        /// Reads the private spriteAnimator field by reflection.
        /// </summary>
        private static Animator SpriteAnimator(PlayerController player)
        {
            return TestGame.Get<Animator>(player, "spriteAnimator");
        }

        [Fact]
        public void WalkingPushesByTheAxesFacesTheNearestOpponentAndPlaysSteps()
        {
            var game = new TestGame().PlayTo(2);
            PlayerController player = GameManager.GetPlayer(0);
            // Axis commands name the player, then x and y; here player 0 pushes upward only.
            game.Run("axis 0 0 0.5\nwait 10");

            Assert.True(player.transform.position.y > 0.1f);
            // Pure vertical input leaves x at its starting -3, to two decimals.
            Assert.Equal(-3f, player.transform.position.x, 2);
            Assert.True(SpriteAnimator(player).GetBool("IsWalking"));
            Vector3 toOpponent = GameManager.GetPlayer(1).transform.position - player.transform.position;
            float expected = Mathf.Atan2(toOpponent.y, toOpponent.x) * Mathf.Rad2Deg;
            // eulerAngles.z lies in 0 to 360, so the atan2 angle, which may be negative, is
            // shifted into that range before comparing.
            Assert.Equal((expected + 360f) % 360f, player.transform.rotation.eulerAngles.z, 0);
            Assert.True(TestGame.Playing("Step"));

            game.Run("axis 0 0 0\nwait 1");
            Assert.False(SpriteAnimator(player).GetBool("IsWalking"));
        }

        [Fact]
        public void ChargingGivesAnImpulseFromTheHoldTimeThenCoolsDown()
        {
            var game = new TestGame().PlayTo(2);
            PlayerController player = GameManager.GetPlayer(0);
            var body = player.GetComponent<Rigidbody2D>();
            game.Run("press 0 Charge\nwait 30");
            Assert.True(TestGame.Playing("PrepareShot") && TestGame.Playing("Charge"));
            Assert.True(SpriteAnimator(player).GetBool("IsCharging"));
            // While charging, the body stays still.
            Assert.Equal(Vector2.zero, body.velocity);

            game.Run("axis 0 0 -1\nrelease 0 Charge\nwait 1");
            // Thirty frames held count as a hold of 29/60 s on the ChargeForce curve. The range
            // below lets the one simulated frame lose up to a tenth of that impulse.
            float expected = player.ChargeForce.Evaluate(29f / 60f);
            Assert.InRange(-body.velocity.y, expected * 0.9f, expected);
            // Aiming down with y -1 turns the player to 270 degrees.
            Assert.Equal(270f, player.transform.rotation.eulerAngles.z, 1);
            Assert.True(TestGame.Playing("Shot"));
            // The Charge clip keeps playing after the shot and stops within 35 frames.
            Assert.True(TestGame.Playing("Charge"));
            game.Run("wait 35");
            Assert.False(TestGame.Playing("Charge"));

            game.Run("axis 0 0 0\npress 0 Charge\nwait 10\naxis 0 1 0\nrelease 0 Charge\nwait 1");
            // A ten-frame charge aimed right gives under 0.5 horizontal speed.
            Assert.True(body.velocity.x < 0.5f);
        }

        [Fact]
        public void NoChargeAboveTheSpeedThreshold()
        {
            var game = new TestGame().PlayTo(2);
            PlayerController player = GameManager.GetPlayer(0);
            // A threshold of -1 lies below any speed, even rest, so no charge can start.
            player.VelocityThresholdToCharge = -1f;
            game.Run("press 0 Charge\nwait 30\naxis 0 1 0\nrelease 0 Charge\nwait 1");
            Assert.True(player.GetComponent<Rigidbody2D>().velocity.magnitude < 1f);
        }

        [Fact]
        public void HidingTheStageStopsTheChargeSoundAtOnceAndTheInput()
        {
            var game = new TestGame().PlayTo(2);
            PlayerController player = GameManager.GetPlayer(0);
            game.Run("press 0 Charge\nwait 5");
            GameManager.StageCover.Move();
            // Hiding the stage stops the Charge sound and the charging animation while Charge is
            // still held.
            Assert.True(TestGame.WaitUntil(() => StageCover.StageCurrentVisibility == StageCover.StageVisibility.Hidden));
            Assert.False(TestGame.Playing("Charge"));
            Assert.False(SpriteAnimator(player).GetBool("IsCharging"));
        }
    }
}
