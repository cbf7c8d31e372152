/*
 * Declares two volume distribution modes, with UpToMaxDb as the zero value.
 */
namespace AudioTool {
	public enum DistributeVolumeMode {
		UpToMaxDb,
		UpToMaxDbEvaluation
	}
}
