namespace MarsExtraction.Objects
{
    /// <summary>
    /// What becomes of an interactive object when a multiplayer match starts.
    /// </summary>
    public enum MultiplayerAccess
    {
        Unchanged,
        Free,
        Removed
    }
}
