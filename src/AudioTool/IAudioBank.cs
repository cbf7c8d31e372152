/*
 * Contract for a bank that initialises, plays named events and scales each event's volume.
 */
using UnityEngine;

namespace AudioTool {
	public interface IAudioBank {
		void Initalise ();
		AudioEvent PlayEvent (string eventName);
		void SetEventVolumeScaler (string eventName, float volume);

		string AssetName { get; }
	}
}
