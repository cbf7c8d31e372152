/// <summary>
/// Gives Rewired action ids named integer constants, and the attribute sets each one's category and
/// display name. Code can then pass ids such as InputActions.Charge to Rewired queries instead of
/// bare numbers.
/// </summary>
public static class InputActions {
    [Rewired.Dev.ActionIdFieldInfo(categoryName="Default", friendlyName="Move Horizontally")]
    public const int Move_Horizontally = 0;
    [Rewired.Dev.ActionIdFieldInfo(categoryName="Default", friendlyName="Move Vertically")]
    public const int Move_Vertically = 1;
    [Rewired.Dev.ActionIdFieldInfo(categoryName="Default", friendlyName="Charge")]
    public const int Charge = 2;
    [Rewired.Dev.ActionIdFieldInfo(categoryName="Default", friendlyName="Stomp")]
    public const int Stomp = 3;
    /// <summary>
    /// Ids 4 to 7 belong to the UI category, and ids 0 to 3 to Default.
    /// </summary>
    [Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="Navigate Horizontally")]
    public const int Navigate_Horizontally = 4;
    [Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="Navigate Vertically")]
    public const int Navigate_Vertically = 5;
    [Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="Submit")]
    public const int Submit = 6;
    [Rewired.Dev.ActionIdFieldInfo(categoryName="UI", friendlyName="Cancel")]
    public const int Cancel = 7;
}
