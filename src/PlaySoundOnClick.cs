/*
 * Plays a clip on click through the main camera's AudioSource, adding one if missing, unless audio
 * is disabled in GamePrefs settings.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public sealed class PlaySoundOnClick : MonoBehaviour
{	
	private Button _button;
	private AudioSource _audio;
	public AudioClip sound;
	
	private void Start()
	{
		if (Camera.main != null)
		{
			_audio = Camera.main.GetComponent(typeof(AudioSource)) as AudioSource;
			if (_audio == null)
			{
				_audio = Camera.main.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			}
		}
		
		_button = GetComponent(typeof(Button)) as Button;
		_button.onClick.AddListener(PlaySound);
	}
	
	private void PlaySound()
	{
		if (!GamePrefs.settings.AudioEnabled)
		{
			return;
		}
		
		// No main camera at Start: falls back to a temporary source placed at the world origin.
		if (_audio == null)
		{
			AudioSource.PlayClipAtPoint(sound, Vector3.zero);
		}
		else
		{
			_audio.PlayOneShot(sound);
		}
	}
}
