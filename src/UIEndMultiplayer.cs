/*
 * Shows the multiplayer results screen when "Multiplayer.GameDone" arrives. The handler fills in
 * the total time and the game mode name. It then instantiates one result row per player under the
 * grid from the message's parallel arrays, marking the row whose index equals BestPlayer. Finally
 * it hides every UIPlayerIndexSetting object, destroys the UIPause component and shows the
 * container. Exit stores "Multi" under "Menu.Show" and requests a fade to the menu.
 */
using MarsExtraction.Game.Multiplayer;
using System;
using UnityEngine;
using UnityEngine.UI;

public sealed class UIEndMultiplayer : UIMenuPanel
{
    public GameObject playerItemPrefab;
    public GameObject container;
    public RectTransform gridLayout;
    public Text totalTime;
    public Text gameMode;

    private void Awake()
    {
        Messenger.Register("Multiplayer.GameDone", Show);
    }

    private void OnDestroy()
    {
        Messenger.Unregister("Multiplayer.GameDone", Show);
    }

    public void Show(BasicMessage m)
    {
        var message = (MultiplayerDoneMessage)m;
        GameObject go = null;
        UIMultiplayerEndItem item = null;

        totalTime.text = message.GameTime;

        string[] names = Enum.GetNames(typeof(MultiplayerGameMode));
        // The mode's integer value indexes the array of enum names.
        gameMode.text = names[(int)message.GameMode];

        for (int i = 0; i < message.PlayerCount; i++)
        {
            go = (GameObject)Instantiate(playerItemPrefab, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(gridLayout);

            item = (UIMultiplayerEndItem)go.GetComponent(typeof(UIMultiplayerEndItem));
            item.Setup(
                message.Names[i],
                message.Frags[i],
                message.Deaths[i],
                message.Ranks[i],
                i == message.BestPlayer
            );
        }

        var indexSelectors = FindObjectsOfType<UIPlayerIndexSetting>();

        for(int i = 0, c = indexSelectors.Length; i < c; i++)
        {
            indexSelectors[i].gameObject.SetActive(false);
        }

        var pause = FindObjectOfType<UIPause>();
        // Destroys only the UIPause component; its GameObject stays.
        Destroy(pause);

        container.SetActive(true);
    }

    public void Exit()
    {
        LevelManager.SetParam("Menu.Show", "Multi");
        Messenger.Notify("ui.fade.request", "menu");
    }
}
