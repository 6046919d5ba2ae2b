/// <summary>
/// Save file names; the old names stay so earlier saves can still be found.
/// </summary>
public static class FileNames
{
    // Old filename of our binary usergame settings file
    public const string oldSETTINGS = "settings.igd";
    // Archived node you will store for each user in the StashNodeData archive
    public const string oldSTASH = "Stash.igd";

    // filename of our binary usergame settings file
    public const string SETTINGS = "settingsData.hgd";
    // filename for each user in the StashNodeData archive
    public const string STASH = "StashData.hgd";

    /// <summary>
    /// Plain text log, separate from the save data files.
    /// </summary>
    public const string DEBUGLOG = "debuglog.txt";
}
