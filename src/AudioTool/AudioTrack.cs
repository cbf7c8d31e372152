using System.Collections.Generic;
using UnityEngine;

namespace AudioTool
{
    /// <summary>
    /// Plays its clip on sources lent by the persistent pool, one instance per Play, and gives
    /// each source back once it has stopped.
    /// </summary>
    [System.Serializable]
    public class AudioTrack : IAudioTrack
    {
        public const float FadeOutTime = 0.5f;

        public AudioTrackPrefab Prefab = new AudioTrackPrefab();

        private readonly List<EmittedInstance> instances = new List<EmittedInstance>();

        public void Play()
        {
            Play(Vector3.zero);
        }

        public void Play(Transform parent)
        {
            Play(parent, Prefab.AudioSourceSettings.Volume);
        }

        public void Play(Vector3 position)
        {
            Play(position, Prefab.AudioSourceSettings.Volume);
        }

        public void Play(Transform parent, float volume)
        {
            AudioSource source = Emit(volume);

            if (parent != null)
            {
                source.transform.SetParent(parent, false);
                source.transform.localPosition = Vector3.zero;
            }
        }

        public void Play(Vector3 position, float volume)
        {
            Emit(volume).transform.position = position;
        }

        /// <summary>
        /// With a fade each playing instance goes silent over FadeOutTime; without one it stops at
        /// once.
        /// </summary>
        public virtual void Stop(bool stopLoopWithFadeOut)
        {
            foreach (var instance in instances.ToArray())
            {
                if (stopLoopWithFadeOut && instance.Source != null && instance.Source.isPlaying)
                {
                    if (instance.FadeTimer < 0.0f)
                    {
                        instance.FadeTimer = FadeOutTime;
                        instance.FadeStartVolume = instance.Source.volume;
                    }
                }
                else
                {
                    Release(instance);
                }
            }
        }

        public virtual void StopAllEmittedInstances()
        {
            foreach (var instance in instances.ToArray())
                Release(instance);
        }

        public void Pause(bool pause)
        {
            foreach (var instance in instances)
            {
                if (instance.Source == null)
                    continue;

                instance.Paused = pause && instance.Source.isPlaying;

                if (pause)
                    instance.Source.Pause();
                else
                    instance.Source.UnPause();
            }
        }

        public void ScaleVolume(float volumeScaler)
        {
            foreach (var instance in instances)
            {
                if (instance.Source != null && instance.FadeTimer < 0.0f)
                    instance.Source.volume = Prefab.AudioSourceSettings.Volume * volumeScaler;
            }
        }

        /// <summary>
        /// Advances fades on real time and gives finished sources back to the pool.
        /// </summary>
        public void Update()
        {
            foreach (var instance in instances.ToArray())
            {
                if (instance.Source == null)
                {
                    instances.Remove(instance);
                    continue;
                }

                if (instance.FadeTimer >= 0.0f)
                {
                    instance.FadeTimer -= Time.unscaledDeltaTime;
                    instance.Source.volume = instance.FadeStartVolume * Mathf.Clamp01(instance.FadeTimer / FadeOutTime);

                    if (instance.FadeTimer <= 0.0f)
                        instance.Source.Stop();
                }

                if (!instance.Source.isPlaying && !instance.Paused)
                    Release(instance);
            }
        }

        public bool IsPlaying()
        {
            foreach (var instance in instances)
            {
                if (instance.Source != null && instance.Source.isPlaying)
                    return true;
            }

            return false;
        }

        public virtual void Copy(IAudioTrack source)
        {
            var track = source as AudioTrack;

            if (track != null)
            {
                var settings = track.Prefab.AudioSourceSettings;
                Prefab.AudioSourceSettings = new AudioSourceSettings { Clip = settings.Clip, Volume = settings.Volume, Loop = settings.Loop };
            }
        }

        private AudioSource Emit(float volume)
        {
            AudioSource source = AudioPool.PersistentInstance.Take();
            source.clip = Prefab.AudioSourceSettings.Clip;
            source.loop = Prefab.AudioSourceSettings.Loop;
            source.volume = volume;
            source.Play();

            instances.Add(new EmittedInstance { Source = source });
            return source;
        }

        private void Release(EmittedInstance instance)
        {
            instances.Remove(instance);

            if (AudioPool.PersistentInstance != null)
                AudioPool.PersistentInstance.Give(instance.Source);
        }

        private class EmittedInstance
        {
            public AudioSource Source;
            public bool Paused;
            public float FadeTimer = -1.0f;
            public float FadeStartVolume;
        }
    }

    /// <summary>
    /// What every source of a track is set up with.
    /// </summary>
    [System.Serializable]
    public class AudioTrackPrefab
    {
        public AudioSourceSettings AudioSourceSettings = new AudioSourceSettings();
    }

    [System.Serializable]
    public class AudioSourceSettings
    {
        public AudioClip Clip;
        [Range(0.0f, 1.0f)]
        public float Volume = 1.0f;
        public bool Loop;
    }
}
