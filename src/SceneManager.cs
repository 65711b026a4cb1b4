/*
 * Switches between full-screen groups that share one scene, each group a root object in gameObjs
 * picked by its SceneName value. ChangeTo saves the target and runs a coroutine that fades the
 * Change overlay in, closes every group, opens the target and fades back out. OpenScene also picks
 * the music for Title, Main and Ending.
 */
using UnityEngine;
using System.Collections;

public class SceneManager : MonoBehaviour {
	/// <summary>
	/// Each value is an index into gameObjs, so the array must list groups in this order, Chose at
	/// 0 through Success at 7.
	/// </summary>
	public enum SceneName{
		Chose,
		Ending,
		Help,
		Main,
		Pause,
		Rank,
		Title,
		Success
	}

		public static SceneManager Instance;
	SceneName NextScene;
	public GameObject Change;
	public GameObject[] gameObjs;
		public static bool ismain=false;
	public AudioClip BGM_Title;
	public AudioClip BGM_Main;
	public AudioClip BGM_Ending;
	void Awake()
	{
		BackgroundMusicController.Instance.Play (BGM_Title);
		iTween.Init (this.gameObject);
		Instance = this;
		if(!PlayerPrefs.HasKey("FirstEnter"))
		{
			// The FirstEnter key is written here, so Help opens only on the first launch.
			gameObjs[(int)SceneName.Help].SetActive(true);
			PlayerPrefs.SetInt("FirstEnter",1);
		}
	}
	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			
			EasySDK.CallExit();
		}
			// ismain mirrors whether Main is active.
			if (gameObjs [(int)SceneName.Main].activeSelf == true)
				ismain = true;
			else
				ismain = false;

	}
	void CloseAll()
	{
		foreach (GameObject gameObj in gameObjs) {
			gameObj.SetActive(false);
		}
	}
	/// <summary>
	/// Only turns the one group on and closes none; ChangeScene calls CloseAll first. Entering
	/// Ending stops the background track and plays its clip through the effect controller instead.
	/// </summary>
	public void OpenScene(SceneName scenename)
	{
		gameObjs [(int)scenename].SetActive (true);
		if (scenename == SceneName.Title)
						BackgroundMusicController.Instance.Play (BGM_Title);
				if (scenename == SceneName.Main)
						BackgroundMusicController.Instance.Play (BGM_Main);
				if(scenename==SceneName.Ending)
		{
			BackgroundMusicController.Instance.Stop();
			EffectMusicController.Instance.Play(BGM_Ending);
		}

	}
	
    public void CloseScene(SceneName scenename)
    {
        gameObjs[(int)scenename].SetActive(false);
    }
	public void ChangeTo(SceneName scenename)
	{
		NextScene = scenename;
		// NextScene is one field, so a second ChangeTo during a running change also alters what
		// the first run opens.
		StartCoroutine ("ChangeScene");
	}
	IEnumerator ChangeScene()
	{
		Change.SetActive (true);
		iTween.FadeTo (Change, 1, 0.5f);
		yield return new WaitForSeconds (0.5f);
		// The swap happens at 0.5 s while the overlay is opaque, hiding the change; the whole run
		// takes 2 s.
		CloseAll ();
		OpenScene (NextScene);
		yield return new WaitForSeconds (0.5f);
		iTween.FadeTo (Change, 0, 0.5f);
		yield return new WaitForSeconds (1.0f);
		iTween.Stop (Change);
		Change.SetActive (false);
	}
	
	
}
