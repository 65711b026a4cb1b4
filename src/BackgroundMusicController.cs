using UnityEngine;

/// <summary>
/// Loops the background music through the AudioSource on its object; the scripts reach it through
/// Instance.
/// </summary>
public class BackgroundMusicController : MonoBehaviour {

	public static BackgroundMusicController Instance;

	void Awake () {
		Instance = this;
	}

	public void Play (AudioClip clip) {
		audio.clip = clip;
		audio.loop = true;
		audio.Play();
	}

	public void Stop () {
		audio.Stop();
	}
}
