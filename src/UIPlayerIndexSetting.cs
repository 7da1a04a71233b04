using UnityEngine;
using MarsExtraction;

/// <summary>
/// Set the UI Player Index
/// </summary>
public sealed class UIPlayerIndexSetting : MonoBehaviour
{
    /// <summary>
    /// All components
    /// </summary>
    public UIMultiplayerBehaviour[] components;

    /// <summary>
    /// Set the index for every components
    /// </summary>
    /// <param name="index">A player index</param>
    public void SetPlayerIndex(int index)
    {
        for (int i = 0, l = components.Length; i < l; i++)
        {
            components[i].SetPlayerIndex(index);
        }
    }
}
