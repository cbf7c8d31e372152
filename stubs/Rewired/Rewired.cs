// Stand-in for the Rewired input system: players whose action values the host sets as a device
// would, read per frame, and its Unity UI input module.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Rewired
{
    public static class ReInput
    {
        internal static readonly Dictionary<string, int> actions = new Dictionary<string, int>();
        private static PlayerHelper playerHelper = new PlayerHelper();

        public static PlayerHelper players { get { return playerHelper; } }

        /// <summary>Declares an action of the input setup: its id and its name.</summary>
        public static void DeclareAction(int id, string name)
        {
            actions[name] = id;
        }

        internal static void BeginFrame()
        {
            foreach (Player p in playerHelper.All)
            {
                p.BeginFrame();
            }
        }

        internal static void Reset()
        {
            actions.Clear();
            playerHelper = new PlayerHelper();
        }
    }

    public class PlayerHelper
    {
        private readonly Dictionary<int, Player> players = new Dictionary<int, Player>();

        internal IEnumerable<Player> All { get { return players.Values.ToArray(); } }

        /// <summary>The system player has id 9999.</summary>
        public Player SystemPlayer { get { return GetPlayer(9999); } }

        public Player GetSystemPlayer() { return SystemPlayer; }

        /// <summary>
        /// Any id gives a player here, made and kept on first request; Rewired knows only the
        /// players of its input setup and gives null for other ids.
        /// </summary>
        public Player GetPlayer(int playerId)
        {
            Player player;
            if (!players.TryGetValue(playerId, out player))
            {
                player = new Player(playerId);
                players.Add(playerId, player);
            }
            return player;
        }
    }

    public class Player
    {
        private readonly Dictionary<int, float> device = new Dictionary<int, float>();
        private Dictionary<int, float> current = new Dictionary<int, float>();
        private Dictionary<int, float> previous = new Dictionary<int, float>();
        private readonly Dictionary<int, float> pressTimes = new Dictionary<int, float>();

        internal Player(int id) { this.id = id; }

        public int id { get; private set; }

        /// <summary>Host side: the value the device gives for an action from the next frame on; 0 is released.</summary>
        public void SetActionValue(string actionName, float value)
        {
            device[ActionId(actionName)] = value;
        }

        internal void BeginFrame()
        {
            previous = current;
            current = new Dictionary<int, float>(device);
            foreach (var pair in current)
            {
                if (pair.Value != 0f && Value(previous, pair.Key) == 0f)
                {
                    pressTimes[pair.Key] = Time.unscaledTime;
                }
            }
        }

        private static float Value(Dictionary<int, float> values, int actionId)
        {
            float value;
            values.TryGetValue(actionId, out value);
            return value;
        }

        private static int ActionId(string actionName)
        {
            int actionId;
            if (!ReInput.actions.TryGetValue(actionName, out actionId))
            {
                Debug.LogError("Rewired: no action named " + actionName);
                return -1;
            }
            return actionId;
        }

        public float GetAxis(int actionId) { return Value(current, actionId); }

        public float GetAxis(string actionName) { return GetAxis(ActionId(actionName)); }

        public Vector2 GetAxis2D(int xAxisActionId, int yAxisActionId) { return new Vector2(GetAxis(xAxisActionId), GetAxis(yAxisActionId)); }

        public bool GetButton(int actionId) { return Value(current, actionId) != 0f; }

        public bool GetButton(string actionName) { return GetButton(ActionId(actionName)); }

        public bool GetButtonDown(int actionId) { return GetButton(actionId) && Value(previous, actionId) == 0f; }

        public bool GetButtonDown(string actionName) { return GetButtonDown(ActionId(actionName)); }

        public bool GetButtonUp(int actionId) { return !GetButton(actionId) && Value(previous, actionId) != 0f; }

        public bool GetButtonUp(string actionName) { return GetButtonUp(ActionId(actionName)); }

        /// <summary>Seconds the button has been held, 0 while it is up.</summary>
        public float GetButtonTimePressed(int actionId)
        {
            return GetButton(actionId) ? Time.unscaledTime - pressTimes[actionId] : 0f;
        }
    }
}

namespace Rewired.Dev
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class ActionIdFieldInfo : System.Attribute
    {
        public string categoryName;
        public string friendlyName;
    }
}

namespace Rewired.Integration.UnityUI
{
    /// <summary>While navigation events are on, any player's Submit and Cancel go to the selected object and the navigate actions move the selection.</summary>
    public class RewiredStandaloneInputModule : BaseInputModule
    {
        public override void Process()
        {
            EventSystem system = eventSystem;
            if (!system.sendNavigationEvents)
            {
                return;
            }
            // Only players 0 to 3 and the system player are read, and no mouse or touch input is
            // handled; Rewired's module takes its player list from its settings and also drives
            // pointer events.
            var all = new[] { 0, 1, 2, 3 }.Select(i => ReInput.players.GetPlayer(i)).Concat(new[] { ReInput.players.SystemPlayer });
            foreach (Player player in all)
            {
                var data = new BaseEventData(system);
                if (player.GetButtonDown("Submit"))
                {
                    EventSystem.Execute<ISubmitHandler>(system.currentSelectedGameObject, h => h.OnSubmit(data));
                }
                if (player.GetButtonDown("Cancel"))
                {
                    EventSystem.Execute<ICancelHandler>(system.currentSelectedGameObject, h => h.OnCancel(data));
                }
                if (player.GetButtonDown("Navigate Horizontally"))
                {
                    Move(system, player.GetAxis("Navigate Horizontally") > 0f ? 1 : -1);
                }
                if (player.GetButtonDown("Navigate Vertically"))
                {
                    Move(system, player.GetAxis("Navigate Vertically") > 0f ? -1 : 1);
                }
            }
        }

        private static void Move(EventSystem system, int step)
        {
            List<Selectable> candidates = Selectable.allSelectables.Where(s => s.gameObject.activeInHierarchy && s.IsInteractable()).ToList();
            if (candidates.Count == 0)
            {
                return;
            }
            int index = candidates.FindIndex(s => s.gameObject == system.currentSelectedGameObject);
            // Unity UI moves to the nearest selectable in the pressed direction; here the
            // selection steps through the interactable entries of allSelectables in enable order
            // and wraps, and with nothing selected the first is taken. With three candidates and
            // the first selected, step -1 gives (0 - 1 + 3) % 3 = 2, the last.
            int next = index < 0 ? 0 : (index + step + candidates.Count) % candidates.Count;
            system.SetSelectedGameObject(candidates[next].gameObject);
        }
    }
}
