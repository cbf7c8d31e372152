/*
 * Replays a non-looping track at random gaps. Update, given the track's elapsed time and a parent,
 * waits until StartTime and plays once. It then counts a random interval down with Time.deltaTime
 * and plays again on the Update after the interval expires. The three private fields hold this
 * cycle and are cleared by Stop and StopAllEmittedInstances, so playback afterwards waits for
 * StartTime again.
 */
using UnityEngine;

namespace AudioTool
{
    [System.Serializable]
    public class ScatteredAudioTrack : AudioTrack
    {
        public delegate void PlayEventHandler(ref float volume);

        // Volume is a ref to allow clients to adjust it before each playback
        public PlayEventHandler WillPlay;

        public float StartTime;
        public float MinInterval;
        public float MaxInterval;

        private float intervalTimer;
        private bool newPlaybackStarted;
        private bool startTimeElapsed;

        public void Update(float trackElapsedTime, Transform parent)
        {
            if (!newPlaybackStarted)
            {
                if (startTimeElapsed || trackElapsedTime >= StartTime)
                {
                    // With MinInterval 1 and MaxInterval 3, the gap falls somewhere in 1..3
                    // seconds. A negative draw skips the countdown branch below, so no further
                    // playback happens until the state is reset.
                    intervalTimer = Random.Range(MinInterval, MaxInterval);

                    Prefab.AudioSourceSettings.Loop = false;

                    var volume = Prefab.AudioSourceSettings.Volume;

                    // Handlers get the prefab volume by reference and may change the volume used
                    // for this one playback.
                    if (WillPlay !=  null)
                        WillPlay(ref volume);

                    Play(parent, volume);

                    newPlaybackStarted = true;
                }
            }
            else
            {
                // We were in the interval timer state, so let's wait for the interval to expire or restart if required
                if (intervalTimer >= 0.0f)
                {
                    intervalTimer -= Time.deltaTime;

                    if (intervalTimer <= 0.0f)
                    {
                        newPlaybackStarted = false; // Reset
                        startTimeElapsed = true; // Let's not worry about checking elapsed time after the first start time
                    }
                }
            }
        }

        public override void Stop(bool stopLoopWithFadeOut)
        {
            base.Stop(stopLoopWithFadeOut);

            ResetState();
        }

        public override void StopAllEmittedInstances()
        {
            base.StopAllEmittedInstances();

            ResetState();
        }

        public override void Copy(IAudioTrack source)
        {
            base.Copy(source);

            // Timing values are taken only from another ScatteredAudioTrack; WillPlay and the
            // cycle state are not copied.
            var t = source as ScatteredAudioTrack;

            if (t != null)
            {
                StartTime = t.StartTime;
                MinInterval = t.MinInterval;
                MaxInterval = t.MaxInterval;
            }
        }

        private void ResetState()
        {
            intervalTimer = 0.0f;
            newPlaybackStarted = false;
            startTimeElapsed = false;
        }
    }
}
