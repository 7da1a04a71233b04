/*
 * One row of the multiplayer results, filled by UIEndMultiplayer with a name, frags, deaths and a
 * letter rank; the best player's row gets a special sprite and a red tint.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public sealed class UIMultiplayerEndItem : MonoBehaviour
{
    public Text playerName;
    public Text playerFrags;
    public Text playerDeaths;
    public Text playerRank;
    public Sprite bestScoreSprite;

    public void Setup(string name, ushort frags, ushort deaths, ushort rank, bool isBest)
    {
        playerName.text = name;
        playerFrags.text = frags.ToString();
        playerDeaths.text = deaths.ToString();
        playerRank.text = GetRank(rank);

        if(isBest)
        {
            var bg = (Image)GetComponent(typeof(Image));
            bg.sprite = bestScoreSprite;
            bg.color = new Color(1, 0.2f, 0.2f);
        }
    }

    /// <summary>
    /// Maps ranks 0 to 4 to S, A, B, C and D; any higher value gives E.
    /// </summary>
    private string GetRank(ushort rank)
    {
        var str = "E";

        switch (rank)
        {
            case 0: str = "S"; break;
            case 1: str = "A"; break;
            case 2: str = "B"; break;
            case 3: str = "C"; break;
            case 4: str = "D"; break;
            default: str = "E"; break;
        }

        return str;
    }
}
