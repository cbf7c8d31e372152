/*
 * Declares four emission limit options, with None as the zero value.
 */
namespace AudioTool {
	public enum AudioEmissionLimit {
		None,
		PerFrames,
		PerSeconds,
		Unique
	}
}
