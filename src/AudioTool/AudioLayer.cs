namespace AudioTool
{
    /// <summary>
    /// Names one of AudioLayers' 32 layers by its index.
    /// </summary>
    [System.Serializable]
    public class AudioLayer
    {
        public int Index;

        public string Name
        {
            get { return AudioLayers.Instance.LayerToName(Index); }
        }
    }
}
