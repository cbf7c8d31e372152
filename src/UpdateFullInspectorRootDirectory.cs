/*
 * Implements fiSettingsProcessor; Process points the FullInspector root and generated-code folders
 * at fixed asset paths.
 */
using FullInspector;

public class UpdateFullInspectorRootDirectory : fiSettingsProcessor
{
    public void Process()
    {
        fiSettings.RootDirectory = "Assets/Standard Assets/FullInspector2/";
        fiSettings.RootGeneratedDirectory = "Assets/FullInspector2_Generated/";
    }
}
