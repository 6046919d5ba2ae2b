/// <summary>
/// Holds one event ID string as a compile-time constant.
/// </summary>
public static class GPGSIds 
{
    public const string event_first_boss = "YOUR_EVENT_ID";    
}
