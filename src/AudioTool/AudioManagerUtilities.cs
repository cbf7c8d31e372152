using UnityEngine;

namespace AudioTool
{
    public static class AudioManagerUtilities
    {
        /// <summary>
        /// Approximate float equality, so volumes that differ only by rounding count as equal.
        /// </summary>
        public static bool IsEqualTo(float a, float b)
        {
            return Mathf.Approximately(a, b);
        }
    }
}
