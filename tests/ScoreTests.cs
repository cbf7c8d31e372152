/*
 * Checks the in-stage score labels and the scoreboard. ToScoreboard starts a match with one player
 * per score and sets those scores. It then marks the target as reached and moves the cover, so the
 * scoreboard scene loads.
 */
using Example;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ScoreTests
    {
        [Fact]
        public void EachPlayingPlayersScoreIsShownAndAnimatesOnChange()
        {
            var game = new TestGame().PlayTo(3);
            string look = game.Host.Look();
            Assert.Contains("text Score2: 0", look);
            // With three players, only labels Score0 to Score2 appear.
            Assert.DoesNotContain("Score3", look);

            GameManager.SetPlayerScore(1, 4);
            game.Run("wait 1");
            var score = GameObject.FindObjectsOfType<UIPlayerScore>();
            Assert.Contains("text Score1: 4", game.Host.Look());
            Animator animator = TestGame.Get<Animator>(System.Array.Find(score, s => s.name == "Score1"), "animator");
            // Only the changed score's private animator receives the Animate trigger.
            Assert.True(animator.IsTriggerSet("Animate"));
            Assert.False(TestGame.Get<Animator>(System.Array.Find(score, s => s.name == "Score0"), "animator").IsTriggerSet("Animate"));
        }

        private static TestGame ToScoreboard(params int[] scores)
        {
            var game = new TestGame().PlayTo(scores.Length);
            for (int i = 0; i < scores.Length; i++)
            {
                GameManager.SetPlayerScore(i, scores[i]);
            }
            // A highest score equal to the target makes the next cover move load the scoreboard.
            GameManager.HighestScore = GameManager.ScoreToReach;
            GameManager.StageCover.Move();
            Assert.True(TestGame.WaitUntil(() => game.Scene == Scenes.Scoreboard, 60));
            game.Run("wait 40");
            return game;
        }

        [Fact]
        public void TheScoreboardNamesTheWinnerAndItsButtonReturnsToTheMainMenu()
        {
            var game = ToScoreboard(1, 2, 0);
            // Scores 1, 2, 0 make player 1 the winner, shown as Blue.
            Assert.Contains("text WinnerText: Blue wins!", game.Host.Look());
            Assert.Contains("[MainMenuButton]", game.Host.Look());
            game.Run("click MainMenuButton");
            Assert.True(TestGame.WaitUntil(() => game.Scene == Scenes.MainMenu, 60));
        }

        [Fact]
        public void AShareOfTheBestScoreAfterItIsATie()
        {
            // Equal top scores of 2 and 2 report a tie.
            Assert.Contains("text WinnerText: Tied!", ToScoreboard(2, 2).Host.Look());
        }
    }
}
