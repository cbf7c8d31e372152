/*
 * Declares the four trigger and collision callbacks as selectable values.
 */
namespace AudioTool {
	public enum CollisionEvent {
		OnTriggerEnter,
		OnTriggerExit,
		OnCollisionEnter,
		OnCollisionExit
	}
}
