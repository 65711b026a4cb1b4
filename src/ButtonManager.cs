/*
 * Handles button input for the title, level-select, help, rank, main, pause, ending and success
 * screens. Press handlers play the button clip and shrink or tint their button, release handlers
 * restore it, and click handlers open, close or change scenes through SceneManager. Main-screen
 * clicks raise the GameEventManager hit and next events that GameManager handles. The chosen level
 * is left in the static Chose_level, which GameManager reads when a round starts. Pause, retry and
 * home set Time.timeScale, and the music toggle keeps musicID in PlayerPrefs.
 */
using UnityEngine;

public class ButtonManager : MonoBehaviour {

	/// <summary>
	/// Title界面
	/// </summary>
	/// 开始游戏
	public GameObject Title_Start;
	/// 排行榜
	public GameObject Title_Rank;

	/// <summary>
	/// Main界面
	/// </summary>
	/// 打圈圈
	public GameObject Main_Hit;
	/// next！！！
	public GameObject Main_Next;
	/// <summary>
	/// Seconds since the last accepted Next click, grown in Update by scaled delta time, so it
	/// stops growing while timeScale is 0.
	/// </summary>
	private float Main_NextCD;

	/// <summary>
	/// Chose级别选择界面
	/// </summary>
	/// 级别选择
	public static int Chose_level;
	/// 简单
	public GameObject Chose_Easy;
	/// 中等
	public GameObject Chose_Normal;
	/// 困难
	public GameObject Chose_Hard;
	/// 返回
	public GameObject Chose_Back;

	/// <summary>
	/// Rank排行榜界面
	/// </summary>
	///返回
	public GameObject Rank_Back;

	/// <summary>
	/// Ending失败界面
	/// </summary>
	///重试
	public GameObject Ending_Retry;
	///首页
	public GameObject Ending_Home;

	/// <summary>
	/// Pause暂停界面
	/// </summary>
	///重试
	public GameObject Pause_Retry;
	///首页
	public GameObject Pause_Home;

	/// <summary>
	/// Success成功界面
	/// </summary>
	///重试
	public GameObject Success_Retry;
	///首页
	public GameObject Success_Home;

	/// <summary>
	/// Rank排行
	/// </summary>
	public static int Rank_Level;

	/// <summary>
	/// 音乐开关
	/// </summary>
	public tk2dSprite music;
	/// <summary>
	/// Read from the "musicID" preference, or 1 by default; musicOnClick flips its sign, so from 1
	/// it alternates 1, -1, 1.
	/// </summary>
	private int musicID;

	/// <summary>
	/// 帮助
	/// </summary>
	private int Click_N;
	/// <summary>
	/// Sprite on the help screen; Awake and Title_HelpOnClick set it to 2, and Help_OnClick steps
	/// it through 4 and 3.
	/// </summary>
	public tk2dSprite HelpID;

	/// <summary>
	/// 音效
	/// </summary>
	public AudioClip button;

	void Awake () {

		Click_N = 0;
		HelpID.spriteId = 2;

		if(PlayerPrefs.HasKey("musicID")){
			musicID = PlayerPrefs.GetInt("musicID");
		}else{
			musicID = 1;
		}
	
	}
	
	void Update () {
		Main_NextCD += Time.deltaTime;
		// Recomputed every frame, so the icon follows musicID with no separate refresh after a
		// toggle.
		if (musicID == 1) {
			music.spriteId = 0;
		}else{
			music.spriteId = 1;
		}
	}



	///<summary>
	/// Title界面
	/// </summary>
	void Title_Umeng(){
		EffectMusicController.Instance.Play(button);
		EasySDK.CallFeedBack();
	}
	void Title_Share(){
		EffectMusicController.Instance.Play(button);

		string Text = "今天，你打圈圈了么？";
		EasySDK.CallShare(Text);
	}

	void Title_StartOnClick(){
		SceneManager.Instance.OpenScene(SceneManager.SceneName.Chose);

	}

	void Title_StartDown(){
		EffectMusicController.Instance.Play(button);

	}

	void Title_StartUp(){
		Title_Start.transform.localScale = new Vector3(1,1,1);

	}

	void Title_RankOnClick(){
		SceneManager.Instance.OpenScene(SceneManager.SceneName.Rank);
	}

	void Title_RankDown(){
		EffectMusicController.Instance.Play(button);

	}

	void Title_RankUp(){
		Title_Rank.transform.localScale = new Vector3(1,1,1);

	}

	/// <summary>
	/// Resets the help sprite to its first page before opening Help; Click_N is left as it is, and
	/// Help_OnClick sets it back to 0 when it closes the scene.
	/// </summary>
	void Title_HelpOnClick(){
		HelpID.spriteId = 2;
		EffectMusicController.Instance.Play(button);
		SceneManager.Instance.OpenScene(SceneManager.SceneName.Help);
	}


	/// <summary>
	/// Main界面
	/// </summary>
	void Main_HitOnClick(){
		GameEventManager.TriggerHitCircle();
	}

	void Main_HitDown(){
		Main_Hit.transform.localScale = new Vector3(0.9f,0.9f,1);
	}

	void Main_HitUp(){
		Main_Hit.transform.localScale = new Vector3(1,1,1);
	}

	/// <summary>
	/// A click fires the event only when more than 0.2 seconds have passed since the last accepted
	/// one: clicks at 0.0 s and 0.15 s raise one event, and a third at 0.25 s raises another.
	/// </summary>
	void Main_NextOnClick(){
		if(Main_NextCD > 0.2f){
			Main_NextCD = 0;
			GameEventManager.TriggerNextCircle();
		}
	}

	void Main_NextDown(){
		Main_Next.transform.localScale = new Vector3(0.9f,0.9f,1);
	}
	
	void Main_NextUp(){
		Main_Next.transform.localScale = new Vector3(1,1,1);
	}

	/// <summary>
	/// Chose界面
	/// </summary>
	void Chose_EasyOnClick(){
		// Must be set before Main is enabled, because GameManager.OnEnable reads it to pick the
		// sprite set and the column count.
		Chose_level = 1;
		SceneManager.Instance.ChangeTo(SceneManager.SceneName.Main);
	}

	void Chose_EasyDown(){
		EffectMusicController.Instance.Play(button);
		// 225 of 255 per channel darkens the button while it is held; the Up handler restores
		// plain white.
		Chose_Easy.renderer.material.color = new Color32(225,225,225,255);
	}

	void Chose_EasyUp(){
		Chose_Easy.renderer.material.color = new Color32(255,255,255,255);
	}

	void Chose_NormalOnClick(){
		Chose_level = 2;
		SceneManager.Instance.ChangeTo(SceneManager.SceneName.Main);
	}

	void Chose_NormalDown(){
		EffectMusicController.Instance.Play(button);
		Chose_Normal.renderer.material.color = new Color32(225,225,225,255);
	}
	
	void Chose_NormalUp(){
		Chose_Normal.renderer.material.color = new Color32(255,255,255,255);
	}
	
	void Chose_HardOnClick(){
		Chose_level = 3;
		SceneManager.Instance.ChangeTo(SceneManager.SceneName.Main);
	}

	void Chose_HardDown(){
		EffectMusicController.Instance.Play(button);
		Chose_Hard.renderer.material.color = new Color32(225,225,225,255);
	}
	
	void Chose_HardUp(){
		Chose_Hard.renderer.material.color = new Color32(255,255,255,255);
	}

	void Chose_BackOnClick(){
		SceneManager.Instance.CloseScene(SceneManager.SceneName.Chose);
	}

	void Chose_BackDown(){
		EffectMusicController.Instance.Play(button);
		Chose_Back.transform.localScale = new Vector3(1,1,1);
	}
	
	void Chose_BackUp(){
		Chose_Back.transform.localScale = new Vector3(1.2f,1.2f,1);
	}

	void Help_OnClick(){
		EffectMusicController.Instance.Play(button);
		// Counts taps: the first shows sprite 4 and the second sprite 3. The third closes Help and
		// resets the counter, so the next visit starts again from 1.
		Click_N ++;
		if (Click_N == 1) {
			HelpID.spriteId = 4;
		}
		if (Click_N == 2) {
			HelpID.spriteId = 3;
		}
		if (Click_N == 3) {
			SceneManager.Instance.CloseScene(SceneManager.SceneName.Help);
			Click_N = 0;
		}
	}

	/// <summary>
	/// Rank界面
	/// </summary>
	void Rank_BackOnClick(){
		SceneManager.Instance.CloseScene(SceneManager.SceneName.Rank);
	}

	void Rank_BackDown(){
		EffectMusicController.Instance.Play(button);
		Rank_Back.transform.localScale = new Vector3(0.9f,0.9f,1);
	}
	
	void Rank_BackUp(){
		Rank_Back.transform.localScale = new Vector3(1,1,1);
	}

	void Rank_EOnClick(){
		EffectMusicController.Instance.Play(button);
		Rank_Level = 1;
	}

	void Rank_NOnClick(){
		EffectMusicController.Instance.Play(button);
		Rank_Level = 2;
	}

	void Rank_HOnClick(){
		EffectMusicController.Instance.Play(button);
		Rank_Level = 3;
	}

	/// <summary>
	/// Pause界面
	/// </summary>
	void Pause_OnClick(){
		EffectMusicController.Instance.Play(button);
		// Scaled time stops before the Pause scene opens, which freezes delta-time timers such as
		// GameManager's score and Main_NextCD.
		Time.timeScale = 0;
		SceneManager.Instance.OpenScene(SceneManager.SceneName.Pause);

	}

	void Pause_BackOnClick(){
		Time.timeScale = 1;
		SceneManager.Instance.CloseScene(SceneManager.SceneName.Pause);

	}

	/// <summary>
	///Ending  & Pause 界面
	/// </summary>
	void RetryOnClick(){
		// Retrying from pause would otherwise keep timeScale at 0 and hold the change under the cover.
		Time.timeScale = 1;
		SceneManager.Instance.ChangeTo(SceneManager.SceneName.Main);
	}
	void RetryDown(){
		EffectMusicController.Instance.Play(button);
		// Retry is shared by the Ending, Pause and Success screens, so all three buttons are
		// tinted together; each of the three fields must be assigned because each is written
		// unconditionally.
		Ending_Retry.renderer.material.color = new Color32(225,225,225,255);
		Pause_Retry.renderer.material.color = new Color32(225,225,225,255);
		Success_Retry.renderer.material.color = new Color32(225,225,225,255);
	}
	
	void RetryUp(){
		Ending_Retry.renderer.material.color = new Color32(255,255,255,255);
		Pause_Retry.renderer.material.color = new Color32(255,255,255,255);
		Success_Retry.renderer.material.color = new Color32(255,255,255,255);
	}

	void HomeOnClick(){
		// Unfreezes time first, since leaving from Pause would otherwise carry timeScale 0 into
		// the title scene.
		Time.timeScale = 1;
		SceneManager.Instance.ChangeTo(SceneManager.SceneName.Title);
	}

	void HomeDown(){
		EffectMusicController.Instance.Play(button);
		Ending_Home.renderer.material.color = new Color32(225,225,225,255);
		Pause_Home.renderer.material.color = new Color32(225,225,225,255);
		Success_Home.renderer.material.color = new Color32(225,225,225,255);
	}
	
	void HomeUp(){
		Ending_Home.renderer.material.color = new Color32(255,255,255,255);
		Pause_Home.renderer.material.color = new Color32(255,255,255,255);
		Success_Home.renderer.material.color = new Color32(255,255,255,255);
	}



	/// <summary>
	/// 音乐开关
	/// </summary>
	void musicOnClick(){
		// Flipping the sign toggles the value, and it is saved at once so Awake restores it on the
		// next launch. Both the music and the effect state changes are then requested.
		musicID *= -1;
		PlayerPrefs.SetInt("musicID",musicID);
		PlayerPrefsController.Instance.ChangeBgMusicState();
		PlayerPrefsController.Instance.ChangeSoundEffectState();
	}
}
