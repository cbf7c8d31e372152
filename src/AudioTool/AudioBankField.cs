using UnityEngine;

namespace AudioTool
{
    // This is a wrapper class to allow the user to assign any kind of audio bank to their MonoBehaviours while retaining the ability
    // to cast back to the original type.
    // The user can then access the base type field with (field.AudioBank as AudioBank<SomeAudioEventClass>).SomeField
    //
    // NOTE: Ensure the users audio bank assets have [System.Serializable] marked on them 
    [System.Serializable]
    public class AudioBankField
    {
        /// <summary>
        /// Stored as a plain ScriptableObject so any bank subclass can be assigned, then checked
        /// against IAudioBank when read.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private ScriptableObject audioBankAsset;
        [HideInInspector]
        [SerializeField]
        private string defaultAudioEventName = string.Empty;

        private IAudioBank audioBank;

        public IAudioBank AudioBank
        {
            get
            {
                // If the editor asset has been changed recreate
                if (audioBankAsset != null)
                {
                    // Only recasts when the asset changes, so the cast and its error log run once
                    // per assignment.
                    if (!ReferenceEquals(audioBank, audioBankAsset)) // Field is different so update it
                    {
                        audioBank = audioBankAsset as IAudioBank;

                        if (audioBank == null) // Check if this base type is a valid audio bank
                        {
                            // Clearing the asset keeps the error from repeating, and the getter
                            // returns null from then on.
                            audioBankAsset = null;
                            Debug.LogError("An invalid asset is assigned to the audio bank field. Field cleared.");
                        }
                    }
                }

                return audioBank;
            }
        }

        public AudioEvent PlayDefaultEvent()
        {
            // Throws NullReferenceException if no valid bank is assigned.
            return AudioBank.PlayEvent(defaultAudioEventName);
        }
    }
}
