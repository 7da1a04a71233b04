/*
 * Shows one player's frag and death counts in split-screen multiplayer. It subscribes to
 * "Multiplayer.UpdateStats" only when SetPlayerIndex assigns a player, which also shows the
 * container. _isEnabled records that subscription so OnDestroy unsubscribes only in that case.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class UIMultiplayerStats : UIMultiplayerBehaviour
{
    private bool _isEnabled;
    private IntegerMessage _message;

    public GameObject container;
    public Text frags;
    public Text deaths;

    private void OnDestroy()
    {
        if (_isEnabled)
        {
            Messenger.Unregister("Multiplayer.UpdateStats", OnStatsUpdated);
        }
    }

    public override void SetPlayerIndex(int index)
    {
        base.SetPlayerIndex(index);
        container.SetActive(true);
        Messenger.Register("Multiplayer.UpdateStats", OnStatsUpdated);
        _isEnabled = true;
    }

    private void OnStatsUpdated(BasicMessage m)
    {
        _message = (IntegerMessage)m;

        if (_message.Value == PlayerIndex)
        {
            // Value names the player, and the text is "frag_N" for frags or any other prefix for
            // deaths; for example, "frag_3" sets the frags text to "3".
            var split = _message.Message.Split('_');

            if (split[0] == "frag")
            {
                frags.text = split[1];
            }
            else
            {
                deaths.text = split[1];
            }
        }
    }
}
