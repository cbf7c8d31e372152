/*
 * Follows the stage cover through one move: its events, slide, sound and navigation lock, the
 * automatic reveal of the next stage, and the scoreboard load once the target score is reached.
 */
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class StageFlowTests
    {
        [Fact]
        public void TheCoverSlidesRaisesItsEventsAndLoadsTheNextStage()
        {
            var game = new TestGame().PlayTo(2);
            int willMove = 0, hidden = 0, shown = 0;
            StageCover.WillMove += () => willMove++;
            StageCover.StageHidden += () => hidden++;
            StageCover.StageShown += () => shown++;
            Assert.True(EventSystem.current.sendNavigationEvents);
            Assert.Equal(0, SceneLoader.Instance.NextSceneIndex);

            GameManager.StageCover.Move();
            Assert.Equal(1, willMove);
            Assert.True(TestGame.Playing("CoverMove"));
            var rect = TestGame.Get<RectTransform>(GameManager.StageCover, "rectTransform");
            float start = rect.anchoredPosition.x;
            game.Run("wait 10");
            // The cover's private RectTransform moves to a larger x as it closes.
            Assert.True(rect.anchoredPosition.x > start);
            Assert.True(TestGame.WaitUntil(() => hidden == 1, 60));
            Assert.Equal(StageCover.StageVisibility.Hidden, StageCover.StageCurrentVisibility);
            // Hidden is reached with the cover at x 0.
            Assert.Equal(0f, rect.anchoredPosition.x);

            game.Run("wait 1");
            // One frame after hiding, the next scene index has advanced, navigation is off and the
            // cover has started its second move, the reveal.
            Assert.Equal(1, SceneLoader.Instance.NextSceneIndex);
            Assert.False(EventSystem.current.sendNavigationEvents);
            Assert.Equal(2, willMove);
            Assert.True(TestGame.WaitUntil(() => shown == 1, 60));
            // Navigation events return once the stage is shown.
            Assert.True(EventSystem.current.sendNavigationEvents);
        }

        [Fact]
        public void AScoreAtTheLimitLoadsTheScoreboard()
        {
            var game = new TestGame().PlayTo(2);
            GameManager.HighestScore = GameManager.ScoreToReach;
            GameManager.StageCover.Move();
            Assert.True(TestGame.WaitUntil(() => game.Scene == Scenes.Scoreboard, 60));
            Assert.True(TestGame.Playing("Music"));
        }
    }
}
