/*
 * Carries end-of-match results to listeners. Names, frags, deaths and ranks are parallel arrays
 * indexed by player, and alongside them sit the mode, a formatted time string and the best
 * player's index.
 */
namespace MarsExtraction.Game.Multiplayer
{
    public sealed class MultiplayerDoneMessage : BasicMessage
    {
        public MultiplayerDoneMessage() { }

        public string[] Names { get; set; }
        public ushort[] Frags { get; set; }
        public ushort[] Deaths { get; set; }
        public ushort[] Ranks { get; set; }
        public ushort PlayerCount { get; set; }
        public ushort GameMode { get; set; }
        public string GameTime { get; set; }
        public ushort BestPlayer { get; set; }

        public void Set(string gameMode, string[] names, ushort[] frags, ushort[] deaths, ushort[] ranks, 
            ushort bestPlayer, ushort mode, string time)
        {
            Names = names;
            Frags = frags;
            Deaths = deaths;
            Ranks = ranks;
            GameMode = mode;
            GameTime = time;
            BestPlayer = bestPlayer;
            // PlayerCount follows the names array's length, so a null names array throws here; the
            // arrays are stored by reference.
            PlayerCount = (ushort)names.Length;
        }
    }
}
