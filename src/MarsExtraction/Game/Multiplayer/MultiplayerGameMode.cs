namespace MarsExtraction.Game.Multiplayer
{
    /// <summary>
    /// Match rules; in OneShot every player hit kills.
    /// </summary>
    public enum MultiplayerGameMode
    {
        Deathmatch,
        OneShot
    }
}
