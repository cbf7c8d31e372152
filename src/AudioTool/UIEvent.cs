/*
 * Declares seven UI interaction events, covering selection, submission and pointer events.
 */
namespace AudioTool {
	public enum UIEvent {
		Select,
		Deselect,

		Submit,
		Cancel,
		PointerEnter,
		PointerExit,
		PointerClick
	}
}
