using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AudioTool
{
    /// <summary>
    /// Entry point of the audio tool: sets up the persistent pool and the banks once per run, and
    /// raises the events the banks and layer objects follow.
    /// </summary>
    public static class AudioManager
    {
        public const string AudioBanksPath = "AudioToolProResources/AudioBanks";

        public static event Action Update;
        public static event Action LevelWillBeLoaded;
        public static event Action ApplicationQuit;

        /// <summary>
        /// Every scene calls this, so only the first call of a run does anything: a second bank
        /// initialisation would update every event twice per frame.
        /// </summary>
        public static void Initialise(int poolSize)
        {
            if (AudioPool.PersistentInstance != null)
            {
                return;
            }

            GameObject poolObject = new GameObject("AudioPool");
            UnityEngine.Object.DontDestroyOnLoad(poolObject);
            AudioPool.PersistentInstance = poolObject.AddComponent<AudioPool>();
            AudioPool.PersistentInstance.Initialise(poolSize);
            SceneManager.sceneUnloaded += OnSceneUnloaded;

            AudioBank<AudioTrackEvent>.Initalise();
        }

        internal static void RaiseUpdate()
        {
            if (Update != null)
                Update();
        }

        /// <summary>
        /// The run ends here: the banks' subscriptions go with it, so the next run starts clean.
        /// </summary>
        internal static void RaiseApplicationQuit()
        {
            if (ApplicationQuit != null)
                ApplicationQuit();

            Update = null;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        private static void OnSceneUnloaded(Scene scene)
        {
            if (LevelWillBeLoaded != null)
                LevelWillBeLoaded();
        }
    }
}
