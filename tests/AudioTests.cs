/*
 * Exercises the audio tool: a bank of events loaded from Resources, the persistent AudioPool of
 * sources, volume scalers, fades and pauses, scattered tracks, named layers and the layer-object
 * registry. Initialise resets Engine, registers a fresh bank under AudioManager.AudioBanksPath and
 * calls AudioManager.Initialise, so most tests start from the same two events. Time advances only
 * through Engine.Frame, and Playing counts the sources whose isPlaying is true, which is how the
 * tests observe pooled playback.
 */
using System.Collections.Generic;
using System.Linq;
using AudioTool;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class AudioTests
    {
        /// <summary>
        /// Static and overwritten by each Initialise call, so it always holds the bank of the test
        /// that last initialised.
        /// </summary>
        private static AudioBank<AudioTrackEvent> bank;

        private static AudioTrackEvent Event(string name, float volume, float length, bool loop = false)
        {
            var audioEvent = new AudioTrackEvent { EventName = name };
            // The clip has length*100 samples at 100 Hz, so its duration in seconds equals length;
            // Hit at 1 s gets 100 samples.
            audioEvent.AudioTrack.Prefab.AudioSourceSettings = new AudioSourceSettings { Clip = AudioClip.Create(name, (int)(length * 100), 1, 100, false), Volume = volume, Loop = loop };
            return audioEvent;
        }

        /// <summary>A bank under Resources with Hit (1 s at 0.8) and Loop, then the tool initialised.</summary>
        private static void Initialise(int poolSize)
        {
            // Quiet logging and Engine.Reset come first so each test starts from a reset engine
            // before the bank is registered.
            Debug.Quiet = true;
            Engine.Reset();
            bank = ScriptableObject.CreateInstance<AudioBank<AudioTrackEvent>>();
            bank.AudioEvents.Add(Event("Hit", 0.8f, 1f));
            bank.AudioEvents.Add(Event("Loop", 1f, 1f, true));
            Engine.AddResource(AudioManager.AudioBanksPath + "/Test", bank);
            AudioManager.Initialise(poolSize);
        }

        private static int Playing()
        {
            return Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying);
        }

        [Fact]
        public void InitialiseSetsUpThePoolAndTheBanksOncePerRun()
        {
            // A bank used without initialisation returns null from PlayEvent rather than throwing.
            Assert.Null(ScriptableObject.CreateInstance<AudioBank<AudioTrackEvent>>().PlayEvent("Hit"));
            Initialise(2);
            AudioPool pool = AudioPool.PersistentInstance;
            // A second Initialise with a larger size keeps the first pool and its two sources, as
            // the next assertions check.
            AudioManager.Initialise(5);
            Assert.Same(pool, AudioPool.PersistentInstance);
            Assert.Equal(2, pool.transform.childCount);

            AudioEvent hit = bank.PlayEvent("Hit");
            Assert.Same(bank.GetEvent(0), hit);
            Assert.Null(bank.GetEvent(2));
            Assert.Null(bank.PlayEvent("Missing"));
            bank.PlayEvent("Hit");
            bank.PlayEvent("Hit");
            // Three plays with a pool of two: the pool grows to a third source, which is why
            // childCount is 3 further down.
            Assert.Equal(3, Playing());
            Assert.Equal(0.8f, Object.FindObjectsOfType<AudioSource>().First().volume);

            // An event with a null track is inserted at index 0, and the frames that follow must
            // not throw.
            bank.AudioEvents.Insert(0, new AudioTrackEvent { AudioTrack = null });
            // 1.1 s outlasts the 1 s clip and a further short frame follows; afterwards nothing
            // plays, yet all three sources stay in the pool.
            Engine.Frame(1.1f);
            Engine.Frame(0.01f);
            Assert.Equal(0, Playing());
            Assert.False(hit.Track.IsPlaying());
            Assert.Equal(3, pool.transform.childCount);
        }

        [Fact]
        public void TheScalerSetsTheVolumeOfPlayingAndLaterInstances()
        {
            Initialise(2);
            bank.PlayEvent("Hit");
            bank.SetEventVolumeScaler("Hit", 0.5f);
            Engine.Frame(0.01f);
            // 0.8 clip volume times the 0.5 scaler gives 0.4, applied to the instance that was
            // already playing after one frame.
            Assert.Equal(0.4f, Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying).volume, 3);
            bank.SetEventVolumeScaler("Hit", 2f);
            bank.PlayEvent("Hit");
            // A scaler of 2 is stored as 1, so values above 1 are clamped.
            Assert.Equal(1f, bank.GetEvent(0).VolumeScaler);
        }

        [Fact]
        public void EventsStopWithOrWithoutAFadeAndPause()
        {
            Initialise(2);
            AudioEvent loop = bank.PlayEvent("Loop");
            // A fading stop: after 0.25 s the volume lies between 0.4 and 0.6 and the track still
            // plays; by 0.55 s in total it has stopped.
            loop.Stop(true);
            Engine.Frame(0.25f);
            AudioSource source = Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying);
            Assert.InRange(source.volume, 0.4f, 0.6f);
            Assert.True(loop.Track.IsPlaying());
            Engine.Frame(0.3f);
            Assert.False(loop.Track.IsPlaying());

            loop.Play(Vector3.zero);
            loop.Pause(true);
            // Two seconds of frames do not resume a paused track, while Pause(false) resumes it at
            // once without a frame.
            Engine.Frame(2f);
            Assert.False(loop.Track.IsPlaying());
            loop.Pause(false);
            Assert.True(loop.Track.IsPlaying());
            loop.Play(Vector3.zero);
            loop.StopAllEmittedInstances();
            Assert.Equal(0, Playing());
            // Playing attached to a transform, then Stop(false), stops the sound immediately with
            // no frame in between.
            loop.Play(new GameObject("Parent").transform);
            loop.Stop(false);
            Assert.Equal(0, Playing());
        }

        [Fact]
        public void TheBankFieldPlaysItsDefaultEventAndClearsAnInvalidAsset()
        {
            Initialise(2);
            var field = new AudioBankField();
            TestGame.SetField(field, "audioBankAsset", bank);
            TestGame.SetField(field, "defaultAudioEventName", "Loop");
            Assert.Same(bank.GetEvent(1), field.PlayDefaultEvent());

            var errors = new List<string>();
            Debug.Logged += errors.Add;
            // An AudioLayers asset is not a bank; assigning it makes AudioBank null and logs
            // exactly one error.
            TestGame.SetField(field, "audioBankAsset", ScriptableObject.CreateInstance<AudioLayers>());
            Assert.Null(field.AudioBank);
            Debug.Logged -= errors.Add;
            Assert.Single(errors, "[Error] An invalid asset is assigned to the audio bank field. Field cleared.");
        }

        [Fact]
        public void AScatteredTrackReplaysAfterItsStartTimeAtRandomIntervals()
        {
            Initialise(2);
            // The prefab comes from a looping event so the test can check that the track turns
            // Loop off.
            var track = new ScatteredAudioTrack { StartTime = 1f, MinInterval = 2f, MaxInterval = 2f, Prefab = Event("Bird", 0.5f, 0.5f, true).AudioTrack.Prefab };
            var volumes = new List<float>();
            // WillPlay receives the prefab volume 0.5 by ref and overwrites it with 0.25 before
            // each play.
            track.WillPlay = (ref float volume) => { volumes.Add(volume); volume = 0.25f; };
            var plays = new List<float>();
            // Sixty steps of 0.1 s; a play is recorded when IsPlaying turns true across Update(t,
            // null). With start 1 and a fixed 2 s interval, plays land near 1, 3 and 5, and each
            // gap may exceed 2 s by at most 0.15 s.
            for (float t = 0f; t < 6f; t += 0.1f)
            {
                Engine.Frame(0.1f);
                bool wasPlaying = track.IsPlaying();
                track.Update(t, null);
                if (!wasPlaying && track.IsPlaying())
                {
                    plays.Add(t);
                }
                track.Update();
            }
            Assert.Equal(3, plays.Count);
            Assert.Equal(1f, plays[0], 3);
            Assert.InRange(plays[1] - plays[0], 2f, 2.15f);
            Assert.InRange(plays[2] - plays[1], 2f, 2.15f);
            Assert.Equal(0.5f, volumes[0]);
            Assert.False(track.Prefab.AudioSourceSettings.Loop);

            var copy = new ScatteredAudioTrack();
            // Copy carries the intervals and the prefab's source settings over to an empty track.
            copy.Copy(track);
            Assert.Equal(2f, copy.MaxInterval);
            Assert.Equal(0.5f, copy.Prefab.AudioSourceSettings.Volume);
        }

        [Fact]
        public void AudioLayersNameTheirSlots()
        {
            var layers = ScriptableObject.CreateInstance<AudioLayers>();
            // Slot 0 is named AudioDefault and cannot be renamed.
            Assert.Equal("AudioDefault", layers.LayerToName(0));
            // SetFirstEmptyLayer fills slot 1 and refuses the same name a second time.
            Assert.True(layers.SetFirstEmptyLayer("Music"));
            Assert.False(layers.SetFirstEmptyLayer("Music"));
            Assert.Equal(1, layers.NameToLayer("Music"));
            Assert.False(layers.SetLayerAt(0, "Voice"));
            Assert.True(layers.SetLayerAt(31, "Voice"));
            layers.ClearLayer(1);
            Assert.Equal(-1, layers.NameToLayer("Music"));
            // All 32 slots are returned, including the empty ones.
            Assert.Equal(32, layers.GetLayerNames().Length);

            Debug.Quiet = true;
            Engine.Reset();
            // After the layers asset is registered at this Resources path, AudioLayer.Name for
            // index 31 resolves to Voice.
            Engine.AddResource("AudioToolProResources/AudioLayers", layers);
            Assert.Equal("Voice", new AudioLayer { Index = 31 }.Name);
        }

        [Fact]
        public void TheLayerObjectRegistryIsPrunedOnLevelLoadAndClearedOnQuit()
        {
            Initialise(1);
            // Reflection reads the private static registry, keyed by GameObject, so the test can
            // see entries that Get does not return.
            var registry = (Dictionary<GameObject, AudioLayerObject>)typeof(AudioLayerObject).GetField("activeAudioLayerObjects", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            Engine.AddScene("A", () => new GameObject("Kept", typeof(AudioLayerObject)));
            Engine.AddScene("B", () => { });
            Engine.Start("A");
            GameObject kept = Object.FindObjectOfType<AudioLayerObject>().gameObject;
            Object.DontDestroyOnLoad(kept);
            Assert.NotNull(AudioLayerObject.Get(kept));
            // A deactivated object is no longer returned by Get, yet it stays in the registry
            // until the next level load.
            kept.SetActive(false);
            Assert.Null(AudioLayerObject.Get(kept));
            Assert.True(registry.ContainsKey(kept));

            // Kept survives the load through DontDestroyOnLoad, but its inactive entry is pruned;
            // reactivating it registers it again, and Engine.Reset empties the registry.
            SceneManager.LoadScene("B");
            Engine.Frame(0.01f);
            Assert.False(registry.ContainsKey(kept));
            kept.SetActive(true);
            Assert.Single(registry);
            Engine.Reset();
            Assert.Empty(registry);
        }
    }
}
