using System;
using System.Collections.Generic;
using UnityEngine;

namespace AudioTool
{
    /// <summary>
    /// Lends AudioSources to tracks and takes them back, growing when it runs out. Its object is
    /// kept across loads and drives the audio manager's per-frame update.
    /// </summary>
    public class AudioPool : MonoBehaviour
    {
        private readonly Stack<AudioSource> freeSources = new Stack<AudioSource>();

        public static AudioPool PersistentInstance { get; internal set; }

        public event Action Destroyed;

        public void Initialise(int size)
        {
            for (int i = 0; i < size; i++)
                freeSources.Push(CreateSource());
        }

        public AudioSource Take()
        {
            // Sources destroyed with a parent they were lent to are skipped.
            while (freeSources.Count > 0)
            {
                AudioSource source = freeSources.Pop();
                if (source != null)
                    return source;
            }

            return CreateSource();
        }

        public void Give(AudioSource source)
        {
            if (source == null)
                return;

            source.Stop();
            source.transform.SetParent(transform, false);
            freeSources.Push(source);
        }

        private AudioSource CreateSource()
        {
            GameObject sourceObject = new GameObject("AudioSource");
            sourceObject.transform.SetParent(transform, false);
            return sourceObject.AddComponent<AudioSource>();
        }

        private void Update()
        {
            AudioManager.RaiseUpdate();
        }

        private void OnApplicationQuit()
        {
            AudioManager.RaiseApplicationQuit();
        }

        private void OnDestroy()
        {
            if (PersistentInstance == this)
                PersistentInstance = null;

            if (Destroyed != null)
                Destroyed();
        }
    }
}
