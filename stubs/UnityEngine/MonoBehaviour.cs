// Stand-in for Unity's MonoBehaviour and coroutines (UnityEngine): Invoke timers and coroutines run by the
// stand-in's frame loop (Engine). Yield null, WaitForSeconds (scaled time), WaitForEndOfFrame, a nested
// IEnumerator or a Coroutine. No WaitForFixedUpdate, no InvokeRepeating.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Timer { owner = this, name = methodName, due = Time.t + time });
    public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.name == methodName);

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!go.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }
        var co = new Coroutine { owner = this };
        co.stack.Push(routine);
        Engine.coroutines.Add(co);
        Engine.Advance(co);
        return co;
    }
}

public sealed class Coroutine
{
    internal MonoBehaviour owner;
    internal readonly Stack<IEnumerator> stack = new();
    internal object wait;
    internal double due;
    internal int frame;
    internal bool done, lateYield;
    internal Coroutine() { }
}

public sealed class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class WaitForEndOfFrame { }
