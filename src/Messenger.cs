using System;
using System.Collections.Generic;

/// <summary>
/// Sends messages by name to the handlers registered for that name.
/// </summary>
public static class Messenger
{
    private static readonly Dictionary<string, List<Action<BasicMessage>>> _handlers = new Dictionary<string, List<Action<BasicMessage>>>();

    public static void Register(string name, Action<BasicMessage> handler)
    {
        List<Action<BasicMessage>> handlers;

        if (!_handlers.TryGetValue(name, out handlers))
        {
            handlers = new List<Action<BasicMessage>>();
            _handlers[name] = handlers;
        }

        handlers.Add(handler);
    }

    public static void Unregister(string name, Action<BasicMessage> handler)
    {
        List<Action<BasicMessage>> handlers;

        if (_handlers.TryGetValue(name, out handlers))
        {
            handlers.Remove(handler);
        }
    }

    /// <summary>
    /// Sends a BasicMessage with an empty text.
    /// </summary>
    public static void Notify(string name)
    {
        Notify(name, new BasicMessage());
    }

    public static void Notify(string name, string message)
    {
        Notify(name, new BasicMessage { Message = message });
    }

    /// <summary>
    /// Handlers run in registration order over a copy of the list, so they may register or
    /// unregister while being notified. Unknown names do nothing.
    /// </summary>
    public static void Notify(string name, BasicMessage message)
    {
        List<Action<BasicMessage>> handlers;

        if (_handlers.TryGetValue(name, out handlers))
        {
            foreach (var handler in handlers.ToArray())
            {
                handler(message);
            }
        }
    }
}
