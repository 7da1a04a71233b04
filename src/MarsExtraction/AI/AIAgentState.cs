/*
 * Three agent states: Search, Track and Attack.
 */
namespace MarsExtraction.AI
{
    public enum AIAgentState
    {
        /// <summary>
        /// Search is zero, the enum's default value.
        /// </summary>
        Search,
        Track,
        Attack
    }
}
