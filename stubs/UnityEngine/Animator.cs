// Stand-in for Unity's Animator and its controller asset. The host builds each controller: its
// states (behaviours, what the state's clip does on entry, its length) and transitions on
// triggers, bools or exit time. Nothing is animated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's mode 1, which steps the animator with physics, has no member here.
    /// </summary>
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        UnscaledTime = 2
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private AnimatorState current;
        private float stateTime;

        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;

        /// <summary>
        /// Any name is stored here; Unity warns when the controller has no parameter of that name.
        /// </summary>
        public void SetBool(string name, bool value) { bools[name] = value; }

        public bool GetBool(string name) { bool value; bools.TryGetValue(name, out value); return value; }

        public void SetInteger(string name, int value) { integers[name] = value; }

        public int GetInteger(string name) { int value; integers.TryGetValue(name, out value); return value; }

        public void SetTrigger(string name) { triggers.Add(name); }

        /// <summary>A trigger stays set until a transition uses it.</summary>
        public bool IsTriggerSet(string name) { return triggers.Contains(name); }

        internal override void EngineDisable()
        {
            current = null;
        }

        internal override void EngineFrame()
        {
            RuntimeAnimatorController controller = runtimeAnimatorController;
            if (controller == null)
            {
                return;
            }
            if (current == null)
            {
                Enter(controller.State(controller.DefaultState));
            }
            else
            {
                foreach (AnimatorTransition t in controller.Transitions)
                {
                    // The first listed transition that holds fires at once, with no blend time,
                    // and at most one per frame; a from-any transition is skipped while the
                    // current state is already its target.
                    if ((t.From == null ? t.To != current.Name : t.From == current.Name) && Holds(t))
                    {
                        if (t.Trigger != null)
                        {
                            triggers.Remove(t.Trigger);
                        }
                        foreach (StateMachineBehaviour b in current.Behaviours)
                        {
                            // Behaviours get an empty AnimatorStateInfo and layer 0, not the
                            // state's real info as in Unity.
                            b.OnStateExit(this, new AnimatorStateInfo(), 0);
                        }
                        Enter(controller.State(t.To));
                        break;
                    }
                }
            }
            if (current == null)
            {
                return;
            }
            stateTime += updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            foreach (StateMachineBehaviour b in current.Behaviours)
            {
                b.OnStateUpdate(this, new AnimatorStateInfo(), 0);
            }
        }

        /// <summary>
        /// Only one kind of condition counts: a trigger, else a bool, else the state's length as
        /// exit time; Unity can require several conditions together with an exit time.
        /// </summary>
        private bool Holds(AnimatorTransition t)
        {
            if (t.Trigger != null)
            {
                return triggers.Contains(t.Trigger);
            }
            if (t.Bool != null)
            {
                return GetBool(t.Bool) == t.BoolValue;
            }
            return stateTime >= current.Length;
        }

        private void Enter(AnimatorState state)
        {
            current = state;
            stateTime = 0f;
            if (state.OnEnter != null)
            {
                state.OnEnter(this);
            }
            foreach (StateMachineBehaviour b in state.Behaviours)
            {
                b.OnStateEnter(this, new AnimatorStateInfo(), 0);
            }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public string DefaultState;
        public readonly List<AnimatorState> States = new List<AnimatorState>();
        public readonly List<AnimatorTransition> Transitions = new List<AnimatorTransition>();

        /// <summary>The first state added is the default one.</summary>
        public RuntimeAnimatorController AddState(string name, float length, Action<Animator> onEnter, params StateMachineBehaviour[] behaviours)
        {
            States.Add(new AnimatorState { Name = name, Length = length, OnEnter = onEnter, Behaviours = behaviours.ToList() });
            DefaultState = DefaultState ?? name;
            return this;
        }

        /// <summary>From null means from any state; with no trigger and no bool it waits for the state's length.</summary>
        public RuntimeAnimatorController AddTransition(string from, string to, string trigger = null, string boolName = null, bool boolValue = true)
        {
            Transitions.Add(new AnimatorTransition { From = from, To = to, Trigger = trigger, Bool = boolName, BoolValue = boolValue });
            return this;
        }

        internal AnimatorState State(string name)
        {
            return States.First(s => s.Name == name);
        }
    }

    public class AnimatorState
    {
        public string Name;
        public float Length;
        public Action<Animator> OnEnter;
        public List<StateMachineBehaviour> Behaviours;
    }

    public class AnimatorTransition
    {
        public string From;
        public string To;
        public string Trigger;
        public string Bool;
        public bool BoolValue;
    }

    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }

        public string name { get; private set; }

        public bool IsValid() { return name != null; }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>Loads take effect at the end of the frame; the last request of a frame wins.</summary>
    public static class SceneManager
    {
        internal static Scene activeScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene> sceneUnloaded;

        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        internal static void RaiseSceneLoaded(Scene scene)
        {
            if (sceneLoaded != null)
            {
                // Every load is reported as Single, since LoadScene here takes no mode.
                sceneLoaded(scene, LoadSceneMode.Single);
            }
        }

        internal static void RaiseSceneUnloaded(Scene scene)
        {
            if (sceneUnloaded != null)
            {
                sceneUnloaded(scene);
            }
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>The scripts only name the namespace.</summary>
    public static class Assert
    {
    }
}
