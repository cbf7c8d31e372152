/*
 * Holds a list of audio events of one type, indexes them by name, and plays or adjusts them on
 * request. The static Initalise must run first. It loads every bank asset under
 * AudioManager.AudioBanksPath and calls each one's interface Initalise, which subscribes the bank
 * to AudioManager.Update and fills the name dictionary. After that, each AudioManager update
 * forwards to every event's Update in list order. Until then, PlayEvent and SetEventVolumeScaler
 * log a warning and do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AudioTool
{
    public class AudioBank<T> : ScriptableObject, IAudioBank where T : AudioEvent
    {
        public List<T> AudioEvents = new List<T>();

        private Dictionary<string, T> audioEventsByName = new Dictionary<string, T>();

        // Called once by the user at the start of their scene
        public static void Initalise()
        {
            // Every asset loaded from this path must implement IAudioBank. The cast runs lazily
            // inside the loop below and throws on the first asset that does not.
            var bankAssets = Resources.LoadAll<ScriptableObject>(AudioManager.AudioBanksPath).Select(x => (IAudioBank) x);

            // Initalise all bank assets
            foreach (var bankAsset in bankAssets)
                bankAsset.Initalise();
        }

        void IAudioBank.Initalise()
        {
            AudioManager.Update += OnAudioManagerUpdate;

            AudioPool.PersistentInstance.Destroyed += AudioPoolOnDestroyed;

            foreach (var audioEvent in AudioEvents)
            {
                // Events with an empty or already taken name stay in AudioEvents, so they still
                // get Update calls and index access, but they cannot be found by name. For a
                // duplicate name, the first occurrence wins.
                if (!string.IsNullOrEmpty(audioEvent.EventName) && !audioEventsByName.ContainsKey(audioEvent.EventName))
                {
                    audioEventsByName.Add(audioEvent.EventName, audioEvent);
                }
                else
                {
                    Debug.LogError("Invalid or existing audio event name! Skipping");
                }
            }
        }

        private void AudioPoolOnDestroyed()
        {
        }

        private void OnAudioManagerUpdate()
        {
            for (int i = 0; i < AudioEvents.Count; i++)
                AudioEvents[i].Update();
        }

        public T GetEvent(int eventIndex)
        {
            if (eventIndex >= 0 && eventIndex < AudioEvents.Count)
                return AudioEvents[eventIndex];

            return null;
        }

        public AudioEvent PlayEvent(string eventName)
        {
            if (audioEventsByName.Count == 0)
            {
                Debug.LogWarning("There are no audio events or the audio bank is not initialised. If no built-in scripts are being used don't forget to call AudioManager.Initialise()");
                return null;
            }

            // Work out how we want to play this event
            T audioEvent;

            // An unknown name leaves audioEvent null, so nothing plays and null is returned.
            if (audioEventsByName.TryGetValue(eventName, out audioEvent))
                audioEvent.Play(Vector3.zero);

            return audioEvent;
        }

        /// <summary>Sets the volume for a specific audio event in the bank.</summary>
        /// <param name="eventName">Audio event</param>
        /// <param name="volume">Volume 0 -> 1</param>
        public void SetEventVolumeScaler(string eventName, float volume)
        {
            if (audioEventsByName.Count == 0)
            {
                Debug.LogWarning("There are no audio events or the audio bank is not initialised. If no built-in scripts are being used don't forget to call AudioManager.Initialise()");
                return;
            }

            // Find audio event matching the name
            T audioEvent;

            // The value is stored unclamped; AudioEvent clamps it to 0..1 at the next Play, and
            // its Update passes the changed value to the track.
            if (audioEventsByName.TryGetValue(eventName, out audioEvent))
                audioEvent.VolumeScaler = volume;
        }

        public string AssetName
        {
            get { return name; }
        }
    }
}
