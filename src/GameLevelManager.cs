/*
 * Passes the inspector-chosen game mode to SCGame in Start. While registered for player.ready, it
 * sets the received AudioSource to loop the level music, but only when audio is enabled.
 * PrepareMultiplayerMode removes the Scenarios object on level id 0.
 */
using UnityEngine;

/// <summary>
/// This class manage the level and cut-scene
/// </summary>
public sealed class GameLevelManager : MonoBehaviour {
	public enum GameMode { TimeAttack, Escape, Boss, Free }

	public GameMode mode;
	public AudioClip levelMusic;

    void Awake()
    {
        Messenger.Register("player.ready", OnPlayerReady);
    }

	void Start() {
		var game = FindObjectOfType<SCGame>();
		game.SetGameMode(mode);
	}
	
	void OnDestroy() {
        Messenger.Unregister("player.ready", OnPlayerReady);
	}
	
	void OnPlayerReady(BasicMessage m) {
        if (!GamePrefs.settings.AudioEnabled)
            return;

		var msg = m as GenericMessage<AudioSource>;
		msg.Value.clip = levelMusic;
		msg.Value.loop = true;
		
		if (GamePrefs.settings.AudioEnabled)
			msg.Value.Play();
	}
	
	public void PrepareMultiplayerMode() {
		var lvlID = LevelManager.GetLevelId();

		if (lvlID == 0) {
			var scenario = GameObject.Find("Scenarios");
			Destroy(scenario);
		}
	}
}
