/// <summary>
/// Holds one string constant used as an animation event key.
/// </summary>
public static class AnimationEventsKeys {
	public const string Dead = "Dead";
}
