/*
 * Base for a named sound event that drives one IAudioTrack supplied by a subclass. Play clamps
 * VolumeScaler to 0..1, multiplies it by the subclass's GetPlayVolume and hands the result to the
 * track. Update, called each AudioManager update by the owning bank, passes any VolumeScaler
 * change since the last Play or Update to the track through ScaleVolume, then updates the track.
 * Every operation does nothing outside play mode or without a track.
 */
using UnityEngine;

namespace AudioTool
{
    public abstract class AudioEvent
    {
        public string EventName;

        // We use this as a constant volume scaler that's multiplied with each track's volume
        [Range(0.0f, 1.0f)]
        public float VolumeScaler = 1.0f;

        private float previousVolumeScaler = 1.0f;

        public abstract IAudioTrack Track { get; }

        public virtual void Play(Transform parent)
        {
            if (Application.isPlaying == false || Track == null)
                return;

            ClampVolumeScaler();

            // For example, GetPlayVolume 0.8 with VolumeScaler 1.5 clamps the scaler to 1 and
            // plays at 0.8.
            var volume = GetPlayVolume() * VolumeScaler;

            // Recording the scaler here keeps the next Update from rescaling a track that just
            // started at this volume.
            previousVolumeScaler = VolumeScaler;

            Track.Play(parent, volume);
        }

        public virtual void Play(Vector3 position)
        {
            if (Application.isPlaying == false || Track == null)
                return;

            ClampVolumeScaler();

            var volume = GetPlayVolume() * VolumeScaler;

            previousVolumeScaler = VolumeScaler;

            Track.Play(position, volume);
        }

        protected abstract float GetPlayVolume();

        public virtual void Stop(bool stopLoopWithFadeOut = false)
        {
            if (Application.isPlaying == false || Track == null)
                return;

            Track.Stop(stopLoopWithFadeOut);
        }

        public virtual void StopAllEmittedInstances()
        {
            if (Application.isPlaying == false || Track == null)
                return;

            Track.StopAllEmittedInstances();
        }

        public virtual void Pause(bool pause)
        {
            if (Application.isPlaying == false || Track == null)
                return;

            Track.Pause(pause);
        }

        public virtual void Update()
        {
            if (Application.isPlaying == false || Track == null)
                return;

            if (!AudioManagerUtilities.IsEqualTo(VolumeScaler, previousVolumeScaler))
            {
                previousVolumeScaler = VolumeScaler;
                Track.ScaleVolume(VolumeScaler);
            }

            Track.Update();
        }

        public virtual void Reset()
        {
            // previousVolumeScaler is left as it was, so if it held 0.5 the next Update sees a
            // difference and calls ScaleVolume(1).
            EventName = string.Empty;
            VolumeScaler = 1.0f;
        }

        private void ClampVolumeScaler()
        {
            VolumeScaler = Mathf.Clamp01(VolumeScaler);
        }
    }
}
