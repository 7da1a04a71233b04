/*
 * Opens the configured url with the platform's handler whenever the sibling Button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public sealed class OpenLinkOnClick : MonoBehaviour
{	
	private Button _button;
	public string url;
	
	private void Start()
	{
		_button = GetComponent(typeof(Button)) as Button;
		_button.onClick.AddListener(OpenURL);
	}
	
	private void OnDestroy()
	{
		// Null if Start never ran.
		if (_button != null)
		{
			_button.onClick.RemoveListener(OpenURL);
		}
	}
	
	public void OpenURL()
	{
		Application.OpenURL(url);
	}
}
