/*
 * Keeps a static registry from GameObject to its AudioLayerObject for Get to look up. Enabling
 * adds or replaces the entry, disabling nulls it but keeps the key, and destroying removes it. The
 * first enable hooks AudioManager's level-load and quit events. A level load prunes entries whose
 * value is null, and quit empties the registry and unhooks the events, so the next enable hooks
 * them again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AudioTool
{
    public class AudioLayerObject : MonoBehaviour
    {
        private static Dictionary<GameObject, AudioLayerObject>
            activeAudioLayerObjects = new Dictionary<GameObject, AudioLayerObject>();

        private static List<GameObject> gameObjectsToRemove = new List<GameObject>();

        public AudioLayer AudioLayer;
        private static bool eventsSubscribed = false;

        protected void OnEnable()
        {
            if (!eventsSubscribed)
            {
                AudioManager.LevelWillBeLoaded += AudioManagerOnLevelWillBeLoaded;
                AudioManager.ApplicationQuit += AudioManagerOnApplicationQuit;
                eventsSubscribed = true;
            }

            if (!activeAudioLayerObjects.ContainsKey(gameObject))
            {
                activeAudioLayerObjects.Add(gameObject, this);
            }
            else
            {
                activeAudioLayerObjects[gameObject] = this;
            }
        }

        protected void OnDisable()
        {
            if (activeAudioLayerObjects.ContainsKey(gameObject))
            {
                // The key stays so a later OnEnable reuses it, and Get returns null in the
                // meantime.
                activeAudioLayerObjects[gameObject] = null;
            }
        }

        protected void OnDestroy()
        {
            activeAudioLayerObjects.Remove(gameObject);
        }

        public static AudioLayerObject Get(GameObject go)
        {
            AudioLayerObject audioLayerObject;
            activeAudioLayerObjects.TryGetValue(go, out audioLayerObject);

            return audioLayerObject;
        }

        private static void AudioManagerOnLevelWillBeLoaded()
        {
            // Keys are gathered first because a dictionary cannot be changed while it is being
            // enumerated.
            foreach (KeyValuePair<GameObject, AudioLayerObject> pair in activeAudioLayerObjects)
            {
                if (pair.Value == null)
                {
                    gameObjectsToRemove.Add(pair.Key);
                }
            }

            for (int i = 0; i < gameObjectsToRemove.Count; i++)
            {
                activeAudioLayerObjects.Remove(gameObjectsToRemove[i]);
            }

            gameObjectsToRemove.Clear();
        }

        private static void AudioManagerOnApplicationQuit()
        {
            activeAudioLayerObjects.Clear();
            gameObjectsToRemove.Clear();

            AudioManager.LevelWillBeLoaded -= AudioManagerOnLevelWillBeLoaded;
            AudioManager.ApplicationQuit -= AudioManagerOnApplicationQuit;
            // Cleared so the next OnEnable subscribes again instead of skipping.
            eventsSubscribed = false;
        }
    }
}
