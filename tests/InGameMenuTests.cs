/*
 * Drives the in-game menu through scripted input and reads the on-screen text with Host.Look.
 * Opening the menu pauses the game, No or the system Cancel closes it, and Yes leads back to the
 * main menu.
 */
using Example;
using Xunit;

namespace Tests
{
    public class InGameMenuTests
    {
        /// <summary>
        /// Player 1 presses and releases Menu, then two steps pass before any check.
        /// </summary>
        private const string OpenMenu = "press 1 Menu\nwait 1\nrelease 1 Menu\nwait 2";

        [Fact]
        public void MenuPausesAndNoOrCancelResumes()
        {
            var game = new TestGame().PlayTo(2);
            game.Run(OpenMenu);
            Assert.True(GameManager.IsGamePaused);
            Assert.Contains("buttons: Yes [No]", game.Host.Look());
            var position = GameManager.GetPlayer(0).transform.position;
            game.Run("axis 0 1 0\nwait 10");
            // While paused, player 0's stick input must not move it.
            Assert.Equal(position, GameManager.GetPlayer(0).transform.position);

            game.Run("click No\nwait 2");
            Assert.False(GameManager.IsGamePaused);
            Assert.Contains("buttons: \n", game.Host.Look());

            // The stick is released before the menu reopens, and Cancel must close it as No did.
            game.Run("axis 0 0 0\n" + OpenMenu + "\npress system Cancel\nwait 1\nrelease system Cancel\nwait 2");
            Assert.False(GameManager.IsGamePaused);
        }

        [Fact]
        public void YesCoversTheStageAndReturnsToTheMainMenu()
        {
            var game = new TestGame().PlayTo(2);
            game.Run(OpenMenu + "\nclick Yes\nwait 2");
            Assert.False(GameManager.IsGamePaused);
            Assert.True(TestGame.WaitUntil(() => game.Scene == Scenes.MainMenu, 60));
            Assert.True(TestGame.WaitUntil(() => game.Host.Look().Contains("[Play] Credits Quit"), 60));
        }
    }
}
