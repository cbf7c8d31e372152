using System;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as a new process would: the engine reset, the game's static state back to
    /// its first values, then the start's own host and scenes.
    /// </summary>
    public class TestGame
    {
        public readonly GameHost Host;

        public TestGame(int seed = 1)
        {
            Debug.Quiet = true;
            Engine.Reset();
            UnityEngine.Random.InitState(seed);
            SetStatic(typeof(StageCover), "StageCurrentVisibility", StageCover.StageVisibility.Hidden);
            foreach (string e in new[] { "WillMove", "StageHidden", "StageShown" })
            {
                SetStatic(typeof(StageCover), e, null);
            }
            SetStatic(typeof(GameManager), "Winner", null);
            GameManager.PlayersCount = -1;
            GameManager.ScoreToReach = 0;
            GameManager.HighestScore = 0;
            GameManager.PlayedMatchesCount = 0;
            GameManager.ResetPlayerScores();
            Host = new GameHost();
        }

        public static void SetStatic(Type type, string name, object value)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo property = type.GetProperty(name, flags);
            if (property != null)
            {
                property.SetValue(null, value);
                return;
            }
            type.GetField(name, flags).SetValue(null, value);
        }

        public static T Get<T>(object target, string name)
        {
            return (T)Example.Scenes.Field(target, name).GetValue(target);
        }

        public static void SetField(object target, string name, object value)
        {
            Example.Scenes.Set(target, name, value);
        }

        /// <summary>Runs commands, one a line, as typed into the start.</summary>
        public string Run(string commands)
        {
            return string.Join("\n", commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Select(l => Host.Execute(l)));
        }

        /// <summary>From the main menu to the first stage that is shown, with the given number of players.</summary>
        public TestGame PlayTo(int players)
        {
            string button = players == 2 ? "TwoPlayers" : players == 3 ? "ThreePlayers" : "FourPlayers";
            Run("wait 40\nclick Play\nwait 30\nclick " + button + "\nwait 100");
            Assert.Equal(StageCover.StageVisibility.Shown, StageCover.StageCurrentVisibility);
            return this;
        }

        /// <summary>Runs frames until the condition holds; false if it never did.</summary>
        public static bool WaitUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Engine.Frame(GameHost.FrameTime);
            }
            return condition();
        }

        public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

        public static bool Playing(string clipName)
        {
            return UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip.name == clipName);
        }
    }
}
