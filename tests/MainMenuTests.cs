/*
 * Drives the main menu through TestGame command scripts and checks the resulting scene,
 * GameManager state and listed buttons. The 40-frame waits come before the first click, since the
 * credits test shows that clicks during a panel move find no active button.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MainMenuTests
    {
        [Fact]
        public void PickingPlayersSetsTheMatchAndLoadsTheInitialStageFirst()
        {
            var game = new TestGame();
            // A stale score and match count are seeded so the test can see that starting a match
            // clears them.
            GameManager.SetPlayerScore(0, 5);
            GameManager.PlayedMatchesCount = 3;
            string output = game.Run("wait 40\nclick Play\nwait 30\nclick ThreePlayers\nwait 1");

            Assert.Contains("clicked ThreePlayers", output);
            Assert.Equal(Scenes.Stage1, game.Scene);
            Assert.Equal(3, GameManager.PlayersCount);
            Assert.Equal(Scenes.ScoreToReach, GameManager.ScoreToReach);
            Assert.Equal(0, GameManager.GetPlayerScore(0));
            Assert.Equal(0, GameManager.PlayedMatchesCount);
            Assert.Equal(3, GameManager.PlayersInScene);
        }

        [Fact]
        public void CreditsAndBackMoveBetweenPanelsAndClicksWaitForTheTransition()
        {
            var game = new TestGame();
            game.Run("wait 40\nclick Credits\nwait 5");
            // Five frames into the move to the credits panel, its button is not yet active.
            Assert.Contains("no active button BackFromCredits", game.Run("click BackFromCredits"));
            game.Run("wait 20");
            Assert.Contains("[BackFromCredits]", game.Host.Look());

            game.Run("click BackFromCredits\nwait 5\nclick Play");
            // Just after these clicks no buttons are listed; the appended newline lets the empty
            // list match when it ends the output.
            Assert.Contains("buttons: \n", game.Host.Look() + "\n");
            game.Run("wait 20\nclick Play\nwait 20");
            Assert.Contains("TwoPlayers", game.Host.Look());
            // Cancel from the player-count panel returns to the main menu panel.
            game.Run("press system Cancel\nwait 1\nrelease system Cancel\nwait 30");
            Assert.Contains("[Play] Credits Quit", game.Host.Look());
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            var game = new TestGame();
            game.Run("wait 40\nclick Quit\nwait 1");
            Assert.True(game.Host.HasEnded);
        }
    }
}
