namespace AudioTool
{
    /// <summary>
    /// An audio event that plays one AudioTrack at the track's own volume.
    /// </summary>
    [System.Serializable]
    public class AudioTrackEvent : AudioEvent
    {
        public AudioTrack AudioTrack = new AudioTrack();

        public override IAudioTrack Track
        {
            get { return AudioTrack; }
        }

        protected override float GetPlayVolume()
        {
            return AudioTrack.Prefab.AudioSourceSettings.Volume;
        }
    }
}
