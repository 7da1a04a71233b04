using UnityEngine;
using UnityEngine.UI;

public sealed class UICheatcode : MonoBehaviour
{
    [SerializeField]
    private Text _description;

    [SerializeField]
    private AudioClip _cheatSound;

    // method used to display the message "cheat code activated"
    public void Show(string description)
    {
        _description.text = description;
        _description.gameObject.SetActive(true);

        // The text hides 2.5 s after the last cheat; showing again cancels the earlier pending hide.
        CancelInvoke("HideCheatCodeUI");
        Invoke("HideCheatCodeUI", 2.5f);

        AudioSource.PlayClipAtPoint(
            _cheatSound, 
            GameObject.FindWithTag("Player").transform.position
        );
    }

    // Clear the text.
    private void HideCheatCodeUI()
    {
        _description.gameObject.SetActive(false);
    }
}
