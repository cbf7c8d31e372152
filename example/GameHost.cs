using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Does what the Unity player would: sets up the engine stand-in (input actions, layers,
    /// audio banks, scenes), loads the main menu, and turns typed commands into device input and
    /// frames.
    /// </summary>
    public class GameHost
    {
        public const float FrameTime = 1f / 60f;

        public GameHost()
        {
            Engine.Reset();
            Time.fixedDeltaTime = FrameTime;
            Scenes.Register();
            Engine.Start(Scenes.MainMenu);
        }

        public bool HasEnded { get { return Engine.HasQuit; } }

        /// <summary>Runs one command and returns it with the lines of the screen that it changed.</summary>
        public string Execute(string line)
        {
            string before = Look();
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string result;
            try
            {
                result = Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                result = "usage: click NAME | press PLAYER ACTION | release PLAYER ACTION | axis PLAYER X Y | wait FRAMES | look | quit";
            }
            if (words.Length > 0 && words[0] == "look")
            {
                return result;
            }
            var beforeLines = new HashSet<string>(before.Split('\n'));
            IEnumerable<string> changed = Look().Split('\n').Where(l => !beforeLines.Contains(l)).Select(l => "  " + l);
            return string.Join("\n", new[] { result }.Concat(changed).Where(l => l.Length > 0));
        }

        private string Run(string[] words)
        {
            switch (words[0])
            {
                case "click":
                    return Click(words[1]);
                case "press":
                case "release":
                    Player(words[1]).SetActionValue(ActionName(words[2]), words[0] == "press" ? 1f : 0f);
                    return (words[0] == "press" ? "pressed " : "released ") + ActionName(words[2]) + " for player " + words[1];
                case "axis":
                    float x = float.Parse(words[2], CultureInfo.InvariantCulture);
                    float y = float.Parse(words[3], CultureInfo.InvariantCulture);
                    Player(words[1]).SetActionValue("Move Horizontally", x);
                    Player(words[1]).SetActionValue("Move Vertically", y);
                    return "player " + words[1] + " moves (" + x.ToString(CultureInfo.InvariantCulture) + ", " + y.ToString(CultureInfo.InvariantCulture) + ")";
                case "wait":
                    Engine.Frames(int.Parse(words[1], CultureInfo.InvariantCulture));
                    return "waited " + words[1] + " frames";
                case "look":
                    return Look();
                case "quit":
                    Application.Quit();
                    Engine.Frame(FrameTime);
                    return "quit";
                default:
                    throw new FormatException();
            }
        }

        private static string ActionName(string word)
        {
            return word.Replace('_', ' ');
        }

        private static Rewired.Player Player(string word)
        {
            return word == "system" ? Rewired.ReInput.players.SystemPlayer : Rewired.ReInput.players.GetPlayer(int.Parse(word, CultureInfo.InvariantCulture));
        }

        /// <summary>The pointer enters the button and clicks it, where no CanvasGroup blocks raycasts.</summary>
        private static string Click(string buttonName)
        {
            UIButton button = ActiveButtons().FirstOrDefault(b => b.name == buttonName);
            if (button == null)
            {
                return "no active button " + buttonName;
            }
            var data = new PointerEventData(EventSystem.current);
            EventSystem.Execute<IPointerEnterHandler>(button.gameObject, h => h.OnPointerEnter(data));
            EventSystem.Execute<IPointerClickHandler>(button.gameObject, h => h.OnPointerClick(data));
            return "clicked " + buttonName;
        }

        private static IEnumerable<UIButton> ActiveButtons()
        {
            return UnityEngine.Object.FindObjectsOfType<UIButton>().Where(b => BlocksRaycasts(b.transform));
        }

        private static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The screen as text.</summary>
        public string Look()
        {
            var lines = new List<string>();
            lines.Add("scene: " + SceneManager.GetActiveScene().name);
            GameObject selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
            lines.Add("buttons: " + string.Join(" ", ActiveButtons().Select(b => b.gameObject == selected ? "[" + b.name + "]" : b.name)));
            foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
            {
                lines.Add("text " + text.name + ": " + text.text);
            }
            StageCover cover = UnityEngine.Object.FindObjectOfType<StageCover>();
            if (cover != null)
            {
                lines.Add("stage: " + StageCover.StageCurrentVisibility.ToString().ToLowerInvariant() + (EventSystem.current != null && EventSystem.current.sendNavigationEvents ? "" : ", navigation off"));
            }
            foreach (PlayerController player in UnityEngine.Object.FindObjectsOfType<PlayerController>().OrderBy(p => p.InputPlayerID))
            {
                Vector3 p = player.transform.position;
                lines.Add(string.Format(CultureInfo.InvariantCulture, "player {0}: ({1:F1}, {2:F1}) {3}", player.InputPlayerID, p.x, p.y, player.IsAlive ? "alive" : "out"));
            }
            if (GameManager.PlayersCount > 0)
            {
                lines.Add("scores: " + string.Join(" ", Enumerable.Range(0, GameManager.PlayersCount).Select(i => i + ":" + GameManager.GetPlayerScore(i))));
            }
            lines.Add(string.Format(CultureInfo.InvariantCulture, "paused: {0}, time scale {1:F1}", GameManager.IsGamePaused ? "yes" : "no", Time.timeScale));
            IEnumerable<string> sounds = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).OrderBy(n => n);
            lines.Add("sounds: " + string.Join(" ", sounds));
            return string.Join("\n", lines);
        }
    }
}
