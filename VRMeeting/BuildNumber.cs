/// <summary>
/// Number of this build; "LocalBuild" for a build made on a developer's machine.
/// </summary>
public static class BuildNumber
{
    /// <summary>
    /// A const, so callers compile this text in when they are built.
    /// </summary>
    public const string BUILD_NUMBER = "LocalBuild";
}
