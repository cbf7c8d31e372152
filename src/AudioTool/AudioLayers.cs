/*
 * Stores 32 audio layer names in an asset, with slot 0 fixed as the default layer, and converts
 * between layer index and name. Instance loads the asset from Resources lazily, but only in play
 * mode; outside play mode it returns whatever was already cached. The setters refuse duplicate
 * names and never touch slot 0, logging why a change was refused.
 */
using UnityEngine;

namespace AudioTool
{
    public class AudioLayers : ScriptableObject
    {
        private static AudioLayers instance;

        [SerializeField, HideInInspector] private string[] layerNames;

        public AudioLayers()
        {
            // Only fills the defaults when no array is present yet, and every slot but 0 starts
            // empty.
            if (layerNames == null)
            {
                layerNames = new string[32];
                for (int i = 0; i < 32; ++i)
                {
                    layerNames[i] = i == 0 ? "AudioDefault" : string.Empty;
                }
            }
        }

        public static AudioLayers Instance
        {
            get
            {
                if (instance == null && Application.isPlaying)
                {
                    instance = Resources.Load<AudioLayers>("AudioToolProResources/AudioLayers");
                }

                return instance;
            }
        }

        public string LayerToName(int layerValue)
        {
            if (layerValue >= 0 && layerValue < 32)
            {
                return layerNames[layerValue];
            }

            // Indices outside 0..31 give an empty name rather than throwing.
            return string.Empty;
        }

        public int NameToLayer(string layerName)
        {
            for (int i = 0; i < layerNames.Length; ++i)
            {
                if (layerNames[i] == layerName)
                {
                    return i;
                }
            }

            // -1 means no slot holds the name; an empty string matches the first empty slot.
            return -1;
        }

        public string[] GetLayerNames()
        {
            // Returns a copy so callers cannot edit the stored names.
            string[] clonedArray = new string[32];
            for (int i = 0; i < layerNames.Length; ++i)
            {
                clonedArray[i] = layerNames[i];
            }
            return clonedArray;
        }

        public bool LayerNameExists(string layerName)
        {
            // Null or empty names never count as existing, so they are never rejected as
            // duplicates.
            if (!string.IsNullOrEmpty(layerName))
            {
                for (int i = 0; i < layerNames.Length; ++i)
                {
                    if (layerNames[i] == layerName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool SetFirstEmptyLayer(string layerName)
        {
            if (LayerNameExists(layerName))
            {
                Debug.LogError("The layer '" + layerName + "' already exists!");
                return false;
            }

            // Takes the lowest empty slot: with slots 0 to 2 named and 3 empty, the name goes to
            // 3.
            for (int i = 0; i < layerNames.Length; ++i)
            {
                if (string.IsNullOrEmpty(layerNames[i]))
                {
                    layerNames[i] = layerName;
                    return true;
                }
            }

            Debug.LogWarning("Cannot find an empty AudioLayer");
            return false;
        }

        public bool SetLayerAt(int layerIndex, string layerName)
        {
            // Slot 0 is rejected with a warning, and negative indices or indices from 32 upward
            // with an error.
            if (layerIndex <= 0 || layerIndex >= 32)
            {
                if (layerIndex == 0)
                {
                    Debug.LogWarning("The Default AudioLayer cannot be modified!");
                }
                else
                {
                    Debug.LogError("Invalid AudioLayer index! Index = " + layerIndex);
                }

                return false;
            }

            if (LayerNameExists(layerName))
            {
                Debug.LogError("The layer '" + layerName + "' already exists!");
                return false;
            }

            layerNames[layerIndex] = layerName;
            return true;
        }

        public void ClearLayer(int layerIndex)
        {
            if (layerIndex > 0 && layerIndex < 32)
            {
                layerNames[layerIndex] = string.Empty;
            }
        }
    }
}
