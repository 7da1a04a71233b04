namespace MarsExtraction.Objects
{
    /// <summary>
    /// Which contacts an object reacts to.
    /// </summary>
    public enum CollisionType
    {
        Trigger,
        Collision,
        Both
    }
}
