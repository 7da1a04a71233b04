/*
 * Base for UI parts bound to one player index, set through SetPlayerIndex.
 */
using UnityEngine;

public class UIMultiplayerBehaviour : MonoBehaviour
{
    public virtual int PlayerIndex { get; protected set;}

    public virtual void SetPlayerIndex(int index)
    {
        PlayerIndex = index;
    }
}
