using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Display Message
/// </summary>
public sealed class DisplayMessage : BasicMessage
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">Message to display</param>
    /// <param name="isActor">Is an actor message</param>
    /// <param name="playerIndex">Player Index</param>
    /// <param name="duration">Duration in seconds</param>
    public DisplayMessage(string message, bool isActor, int playerIndex, float duration)
    {
        // Without an icon the ActorIcon stays null.
        Set(message, isActor, playerIndex, duration, null);
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">Message to display</param>
    /// <param name="isActor">Is an actor message</param>
    /// <param name="playerIndex">Player Index</param>
    /// <param name="duration">Duration in seconds</param>
    /// <param name="icon">Sprite to display</param>
    public DisplayMessage(string message, bool isActor, int playerIndex, float duration, Sprite icon)
    {
        Set(message, isActor, playerIndex, duration, icon);
    }

    /// <summary>
    /// All properties have public setters, so one instance can be refilled through Set and reused
    /// instead of allocating a new message.
    /// </summary>
    public bool IsActor
    {
        get;
        set;
    }

    /// <summary>
    /// Player Index
    /// </summary>
    public int PlayerIndex
    {
        get;
        set;
    }

    /// <summary>
    /// Sprite to display
    /// </summary>
    public Sprite ActorIcon
    {
        get;
        set;
    }

    /// <summary>
    /// Duration in seconds
    /// </summary>
    public float Duration
    {
        get;
        set;
    }

    /// <summary>
    /// Sets message values
    /// </summary>
    /// <param name="message">Message to display</param>
    /// <param name="isActor">Is an actor message</param>
    /// <param name="playerIndex">Player Index</param>
    /// <param name="duration">Duration in seconds</param>
    /// <param name="icon">Sprite to display</param>
    public void Set(string message, bool isActor, int playerIndex, float duration, Sprite icon)
    {
        PlayerIndex = playerIndex;
        // Message is the base-class text; the other fields travel alongside it on the same object.
        Message = message;
        IsActor = isActor;
        Duration = duration;
        ActorIcon = icon;
    }

    /// <summary>
    /// Message Kind, used to setup the prefab correctly
    /// </summary>
    public enum MessageKind
    {
        /// <summary>
        /// An event or a conversation
        /// </summary>
        Actor,
        /// <summary>
        /// A fullscreen message, a news, a letter...
        /// </summary>
        Fullscreen
    }
}
