using UnityEngine;

/// <summary>
/// Plays each sound once over whatever plays, through the AudioSource on its object.
/// </summary>
public class EffectMusicController : MonoBehaviour {

	public static EffectMusicController Instance;

	void Awake () {
		Instance = this;
	}

	public void Play (AudioClip clip) {
		audio.PlayOneShot(clip);
	}
}
