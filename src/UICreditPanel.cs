using UnityEngine.UI;

public sealed class UICreditPanel : UIMenuPanel
{
    protected override void Start()
    {
        base.Start();

        // turn off activity for Google play jam version
        if (GameVersion.Build == GameVersion.BuildType.AndroidPlayJam)
        {
            // hack to disable
            Button[] buttons = GetComponentsInChildren<Button>();
            for (int i = 0, m = buttons.Length; i < m; i++)
            {
                buttons[i].interactable = false;
            }
        }
    }
}
