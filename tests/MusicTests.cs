/*
 * Checks the menu music cycle by shortening its timers through reflection: a 0.5 s play time, a
 * fade, a 1 s gap, then replay, and silence once a stage is entered.
 */
using Xunit;

namespace Tests
{
    public class MusicTests
    {
        [Fact]
        public void MusicPlaysForADurationWaitsForTheFadeAndAnIntervalThenPlaysAgain()
        {
            var game = new TestGame();
            game.Run("wait 2");
            Assert.True(TestGame.Playing("Music"));
            SceneLoader loader = SceneLoader.Instance;
            loader.MinMusicInterval = loader.MaxMusicInterval = 1f;
            TestGame.SetField(loader, "musicDurationTimer", (float?)0.5f);

            // Forty frames on, the music is still playing; by seventy it has stopped.
            game.Run("wait 40");
            Assert.True(TestGame.Playing("Music"));
            game.Run("wait 30");
            Assert.False(TestGame.Playing("Music"));
            game.Run("wait 40");
            Assert.False(TestGame.Playing("Music"));
            game.Run("wait 30");
            Assert.True(TestGame.Playing("Music"));

            game.Run("click Play\nwait 30\nclick TwoPlayers\nwait 40");
            Assert.False(TestGame.Playing("Music"));
        }
    }
}
