/*
 * Contract for an audio track: play under a parent or at a position, with optional volume, then
 * stop, pause, scale volume, update and copy from another track.
 */
using UnityEngine;

namespace AudioTool {
	public interface IAudioTrack {
	   void Play ();
	   void Play (Transform parent);
	   void Play (Vector3 position);
	   void Play (Transform parent, float volume);
	   void Play (Vector3 position, float volume);
	   void Stop (bool stopLoopWithFadeOut);
	   void StopAllEmittedInstances ();
	   void Pause (bool pause);
	   void ScaleVolume (float volumeScaler);
	   void Update();
	   bool IsPlaying ();
	   void Copy (IAudioTrack source);
	}
}
