/// <summary>
/// Groups string constants for use as keys, in an abstract class that cannot be instantiated. The
/// string values, not the constant names, are the keys, and several differ from their names, such
/// as ShareStage being "ShareIndex", so editing a value changes the key while renaming a constant
/// does not.
/// </summary>
public abstract class RecordKey
{
    public const string Level = "Level";
    public const string DailyTopReachedLevel = "DailyTopReachedLevel";
    public const string DailyTopFinishedLevel = "DailyTopFinishedLevel";
    public const string VersionRun = "VersionRun";
    public const string FirstRun = "FirstRun";
    public const string SwipeMention = "SwipeMention";
    public const string StuckMention = "StackMention";
    public const string FirstHTP = "FirstHTP";
    public const string SizeMention = "SizeMention";
    public const string NotificationRequestPop = "NotificationRequestPop";
    public const string FBShareOnce = "FBShare";
    public const string TwitterShareOnce = "TwitterShare";
    public const string ShareStage = "ShareIndex";    
}
