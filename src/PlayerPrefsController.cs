using UnityEngine;

/// <summary>
/// Applies the saved sound switch, musicID (1 on, -1 off), to the background music and the sounds:
/// at start, so the choice holds after a restart, and whenever ButtonManager saves a new one.
/// </summary>
public class PlayerPrefsController : MonoBehaviour {

	public static PlayerPrefsController Instance;

	void Awake () {
		Instance = this;
		ChangeBgMusicState();
		ChangeSoundEffectState();
	}

	public void ChangeBgMusicState () {
		BackgroundMusicController.Instance.audio.mute = PlayerPrefs.GetInt("musicID") == -1;
	}

	public void ChangeSoundEffectState () {
		EffectMusicController.Instance.audio.mute = PlayerPrefs.GetInt("musicID") == -1;
	}
}
