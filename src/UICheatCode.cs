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

        // The text hides after 2.5 s; showing again before then leaves the first Invoke pending,
        // which hides the newer text early.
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
