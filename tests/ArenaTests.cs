/*
 * Runs short scripted matches through TestGame and checks the arena rules through GameManager's
 * static state. A player steered out of the arena loses and the survivor scores. A player allowed
 * to resurrect comes back near the centre. The borders modifier sets the arena radius. Each test
 * builds its own game, feeds commands to Run, and polls with WaitUntil where the timing is not
 * fixed.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ArenaTests
    {
        [Fact]
        public void APlayerOutsideTheArenaIsOutTheLastOneScoresAndTheMatchEnds()
        {
            var game = new TestGame().PlayTo(2);
            PlayerController loser = GameManager.GetPlayer(1);
            game.Run("axis 1 1 0");
            // The result of WaitUntil is asserted, so a player that never dies fails the test
            // instead of letting the later checks run on a live player.
            Assert.True(TestGame.WaitUntil(() => !loser.IsAlive, 120));
            game.Run("axis 1 0 0\nwait 1");

            Assert.Equal(1, GameManager.GetPlayerScore(0));
            Assert.Equal(0, GameManager.GetPlayerScore(1));
            Assert.True(TestGame.Playing("Applause"));
            // The point is scored but the match is not counted yet; PlayedMatchesCount only
            // reaches 1 after the further 130-step wait below.
            Assert.Equal(0, GameManager.PlayedMatchesCount);

            game.Run("wait 130");
            // Unity overloads == so that a destroyed PlayerController compares equal to null,
            // which Assert.Null would not detect.
            Assert.True(loser == null);
            Assert.Equal(1, GameManager.PlayersInScene);
            Assert.Equal(1, GameManager.HighestScore);
            Assert.Equal(1, GameManager.PlayedMatchesCount);
            Assert.True(TestGame.WaitUntil(() => StageCover.StageCurrentVisibility == StageCover.StageVisibility.Hidden, 60));
            Assert.Equal(1, GameManager.GetPlayerScore(0));
        }

        [Fact]
        public void APlayerThatMayResurrectIsPushedBackToTheCentre()
        {
            var game = new TestGame().PlayTo(3);
            PlayerController player = GameManager.GetPlayer(1);
            player.DoNotResurrect = false;
            game.Run("axis 1 1 0");
            Assert.True(TestGame.WaitUntil(() => !player.IsAlive, 120));
            game.Run("axis 1 0 0");
            Assert.True(TestGame.WaitUntil(() => player.IsAlive, 400));
            // 8 is the largest distance from the origin the test accepts for the respawned player.
            Assert.True(player.transform.position.magnitude <= 8f);
            Assert.Equal(3, GameManager.PlayersInScene);
            Assert.Equal(0, GameManager.GetPlayerScore(0) + GameManager.GetPlayerScore(2));
        }

        [Fact]
        public void TheArenaBordersSetTheRadiusAndPlayersCanBeFoundAndRespawned()
        {
            var game = new TestGame().PlayTo(4);
            Object.FindObjectOfType<ArenaBordersModifier>().ArenaRadius = 2.5f;
            game.Run("wait 2");
            Assert.Equal(2.5f, GameManager.Instance.ArenaRadius);
            // With the radius shrunk to 2.5, every one of the four players is expected to be dead
            // after two steps.
            Assert.All(Enumerable.Range(0, 4), id => Assert.False(GameManager.GetPlayer(id).IsAlive));

            PlayerController prefab = null;
            Engine.Build(() => prefab = Engine.MakePrefab(Object.Instantiate(GameManager.GetPlayer(2))));
            // Scenes.Set writes the playersPrefabs field so RespawnPlayers spawns from the clone
            // of player 2; the scene count then reaches 5 and player 2 keeps input ID 2.
            Scenes.Set(GameManager.Instance, "playersPrefabs", new[] { prefab });
            GameManager.RespawnPlayers();
            Assert.Equal(5, GameManager.PlayersInScene);
            Assert.Equal(2, GameManager.GetPlayer(2).InputPlayerID);
        }
    }
}
