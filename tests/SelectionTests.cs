/*
 * Exercises UIButton selection and events on the main menu. It covers restoring a lost selection,
 * the events one click raises with navigation off and on, and SetInteractable with and without a
 * CanvasGroup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class SelectionTests
    {
        /// <summary>
        /// Finds the one UIButton with that object name; Single throws if none or several match.
        /// </summary>
        private static UIButton Button(string name)
        {
            return Object.FindObjectsOfType<UIButton>().Single(b => b.name == name);
        }

        [Fact]
        public void ALostSelectionIsRestoredToThePreviousOne()
        {
            var game = new TestGame();
            game.Run("wait 40");
            Assert.Equal("Play", EventSystem.current.currentSelectedGameObject.name);
            // A horizontal navigation press, held one frame, moves the selection from Play to
            // Credits.
            game.Run("press system Navigate_Horizontally\nwait 1\nrelease system Navigate_Horizontally\nwait 1");
            Assert.Equal("Credits", EventSystem.current.currentSelectedGameObject.name);

            EventSystem.current.SetSelectedGameObject(null);
            game.Run("wait 3");
            // Clearing the selection is undone within three frames, back to the last selected
            // button.
            Assert.Equal("Credits", EventSystem.current.currentSelectedGameObject.name);

            Button("Credits").gameObject.SetActive(false);
            game.Run("wait 3");
            // When that button is deactivated, the selection falls back to Play.
            Assert.Equal("Play", EventSystem.current.currentSelectedGameObject.name);
        }

        [Fact]
        public void ButtonsRaiseTheirEventsAndIgnoreClicksWhileNavigationIsOff()
        {
            var game = new TestGame();
            game.Run("wait 40");
            var events = new List<string>();
            UIButton credits = Button("Credits");
            credits.SelectEvent += b => events.Add("select");
            credits.PointerClickEvent += b => events.Add("click");
            credits.SubmitEvent += b => events.Add("submit");
            // Static events are shared by all buttons, so they report Play as well as Credits.
            UIButton.DeselectStaticEvent += b => events.Add("deselect " + b.name);
            UIButton.DisableStaticEvent += b => events.Add("disable " + b.name);

            EventSystem.current.sendNavigationEvents = false;
            game.Run("click Credits");
            // With navigation off, a click only moves the selection: Play is deselected and
            // Credits selected, with no click or submit.
            Assert.Equal(new[] { "deselect Play", "select" }, events);
            Assert.True(credits.IsMouseOver);
            EventSystem.current.sendNavigationEvents = true;
            game.Run("click Credits\nwait 1");
            // With navigation on, the click also raises click and submit, then Play is disabled
            // and Credits deselected; only the first six events are compared.
            Assert.Equal(new[] { "deselect Play", "select", "click", "submit", "disable Play", "deselect Credits" }, events.Take(6));

            credits.SetInteractable(false);
            Assert.False(credits.interactable);
            events.Clear();
            game.Run("click Credits");
            // A direct OnSubmit with null raises nothing on a non-interactable button.
            credits.OnSubmit(null);
            Assert.DoesNotContain("click", events);
            Assert.DoesNotContain("submit", events);
        }

        [Fact]
        public void SetInteractableUsesTheCanvasGroupWhenThereIsOne()
        {
            new TestGame().Run("wait 40");
            UIButton play = Button("Play");
            var group = play.gameObject.AddComponent<CanvasGroup>();
            TestGame.SetField(play, "canvasGroup", group);
            play.SetInteractable(false);
            Assert.False(group.interactable);
            Assert.False(group.blocksRaycasts);
            // The CanvasGroup takes the change and stops blocking raycasts, so the button's own
            // interactable stays true.
            Assert.True(play.interactable);
        }
    }
}
