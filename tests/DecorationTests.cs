/*
 * Checks the background decorations in a running two-player game. Clouds move right over time and
 * jump back past the left edge once they leave the right one. Ten sparkles sit on whole-number x
 * positions inside the grid, each with an animation ID from 0 to 4, and not all in one spot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DecorationTests
    {
        [Fact]
        public void CloudsDriftRightAndWrapToTheLeftOnceOutOfSight()
        {
            var game = new TestGame().PlayTo(2);
            Cloud[] clouds = Object.FindObjectsOfType<Cloud>();
            float x = clouds[0].transform.position.x;
            game.Run("wait 30");
            // Over 30 steps the drift must fall between 0.05 and 0.5 units.
            Assert.InRange(clouds[0].transform.position.x - x, 0.5f * 0.1f, 0.5f * 1f);

            clouds[1].transform.position = new Vector3(31.9f, 0f);
            game.Run("wait 1");
            // One step later it has moved further right and has not wrapped yet.
            Assert.True(clouds[1].transform.position.x > 31.9f);
            game.Run("wait 60");
            // After 60 more steps from x 31.9 the cloud must lie between -32 and -31.
            Assert.InRange(clouds[1].transform.position.x, -(30f + 2f), -(30f + 2f) + 1f);
        }

        [Fact]
        public void SparklesArePlacedOnTheGridWithARandomAnimation()
        {
            new TestGame().PlayTo(2);
            Sparkle[] sparkles = Object.FindObjectsOfType<Sparkle>();
            Assert.Equal(10, sparkles.Length);
            Assert.All(sparkles, s =>
            {
                Vector3 p = s.transform.position;
                Assert.True(p.x >= -30f && p.x <= 29f && p.y >= -16f && p.y <= 15f && p.x == Mathf.Round(p.x));
                Assert.InRange(s.GetComponent<Animator>().GetInteger("ID"), 0, 4);
            });
            Assert.True(sparkles.Select(s => s.transform.position).Distinct().Count() > 1);
        }
    }
}
