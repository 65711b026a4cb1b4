/*
 * Runs one round of the circle game. OnEnable resets the timer, subscribes to the four
 * GameEventManager events, picks the level's sprite and column count, spawns three columns and
 * starts Count, which ends by firing GameStart to uncover the board and start timing. HitCircle
 * knocks the lowest circle out of the first column and loses the round if that circle was the
 * column's last. NextCircle advances to the next column when exactly one circle is left, shakes
 * the board otherwise, and wins once circles_N is 0. GameOver records wins in PlayerPrefs and
 * opens Success, or changes to Ending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Overlay shown during the countdown and after a losing hit; GameStart hides it.
	/// </summary>
	public GameObject buffle;
	private bool isplaying;

	public GameObject AllCircles;
	public tk2dSprite count;

	public GameObject circles;
	public static int circlesID;
	private int column_height;
	/// <summary>
	/// Columns still to clear in this round; Num_T shows it, and NextCircle_A decrements it on each
	/// advance.
	/// </summary>
	private int circles_N;
	/// <summary>
	/// Circles.OnEnable reads this during Instantiate to pick the list a new circle joins, so it
	/// must be set before spawning.
	/// </summary>
	public static int ListID;

	/// <summary>
	///存储每个点组 
	/// </summary>
	public static List<GameObject> circles_L1 = new List<GameObject>();
	/// <summary>
	/// L2 and L3 hold the next two columns. NextCircle_A moves them down to L1 and L2 by
	/// reassigning references.
	/// </summary>
	public static List<GameObject> circles_L2 = new List<GameObject>();
	public static List<GameObject> circles_L3 = new List<GameObject>();

	private bool issuccess;
	public static bool isnew;
	public static float score;
	public tk2dTextMesh Time_T;
	public tk2dTextMesh Num_T;


	public AudioClip M_count;
	public AudioClip M_hit;
	public AudioClip M_hithead;
	public AudioClip M_nextN;
	public AudioClip M_nextY;
	public AudioClip M_defeat;
	public AudioClip M_success;

	void Awake () {
		
	}

	/// <summary>
	/// 游戏流程开关，自增开关
	/// </summary>
	void OnEnable(){
		isnew = false;
		issuccess = false;
		buffle.SetActive(true);
		// Started by name; the countdown ends by firing GameStart, which sets isplaying.
		StartCoroutine("Count");
		// 结束外层打开游戏过程开关，避免开始前游戏过程就开始了
		isplaying = false;
		// 游戏进行中的总时间初始化
		score = 0;
		// 自增自减zero
		Circles.Order = 0;
		// 内部事件监听，游戏事件的开关
		GameEventManager.GameStart += GameStart;
		GameEventManager.GameOver += GameOver;
		GameEventManager.NextCircle += NextCircle;
		GameEventManager.HitCircle += HitCircle;

		// Level 1 gives sprite 0 and 30 columns, level 2 gives sprite 2 and 10, and level 3 gives
		// sprite 4 and 60; any other value keeps the previous ones.
		switch(ButtonManager.Chose_level){
		case 1:
			circlesID = 0;
			circles_N =30;
			break;
		case 2:
			circlesID = 2;
			circles_N =10;
			break;
		case 3:
			circlesID = 4;
			circles_N = 60;
			break;
		}
		Circles_A1();
		Circles_A2();
		Circles_A3();
	}

	/// <summary>
	///游戏初始化化流程开关 
	/// </summary>
	void OnDisable(){
		buffle.SetActive(false);
		AllCircles.transform.position = Vector3.zero;
		// Unsubscribing mirrors OnEnable, so a later enable does not attach a second copy of each
		// handler.
		GameEventManager.GameStart -= GameStart;
		GameEventManager.GameOver -= GameOver;
		GameEventManager.NextCircle -= NextCircle;
		GameEventManager.HitCircle -= HitCircle;
		// 开空数据库清空记录，防止重新开始后数据量几何递增
		// Retry from Pause reopens Main within one frame, so the run's circles are removed here too.
		foreach(GameObject circle in circles_L1) Destroy(circle);
		foreach(GameObject circle in circles_L2) Destroy(circle);
		foreach(GameObject circle in circles_L3) Destroy(circle);
		circles_L1.Clear();
		circles_L2.Clear();
		circles_L3.Clear();
	}

	void GameStart(){
		buffle.SetActive(false);
		isplaying = true;
	}

	void GameOver(){
		// Only a win is recorded, and RecordManager runs before Success opens, so isnew is already
		// updated then.
		if (issuccess) {
			RecordManager();
			SceneManager.Instance.OpenScene(SceneManager.SceneName.Success);
		} else {
			SceneManager.Instance.ChangeTo(SceneManager.SceneName.Ending);
		}
	}

	/// <summary>
	/// Nexts the circle.
	///按下 next按钮时候执行 事件 
	/// </summary>
	void NextCircle(){
		// 当最后一个点下落后，按下next后开始的操作
		if(circles_L1.Count == 1){
			// Reached only when one circle is left. With columns remaining, that circle gets x
			// velocity -20 and the board slides 2.8 left, one column spacing, before NextCircle_A
			// shifts the lists.
			if (circles_N > 0) {
				EffectMusicController.Instance.Play(M_nextY);
				// 自增自减clear
				Circles.Order = 0;
				// 先击落此圆圈
				circles_L1[0].rigidbody.velocity = new Vector3(-20,0,0);
				circles_L1.Clear();
				// 底板左移
				iTween.MoveTo(AllCircles,iTween.Hash(
					"x",AllCircles.transform.position.x - 2.8f ,
					"speed",30,
					"easetype",iTween.EaseType.linear,
					"oncomplete","NextCircle_A",
					"oncompletetarget",gameObject));
			}
			// Ends the round as a win when no columns remain.
			if(circles_N == 0){
				// 胜利
				EffectMusicController.Instance.Play(M_success);
				// 胜利标志
				issuccess = true;
				// 结束游戏
				isplaying = false;
				// 触发结束事件
				GameEventManager.TriggerGameOver();
			}
		}
		// 如果不是最后一个圆圈就执行左右来回摆摇晃动
		else{
			// More than one circle is left, so the board shakes by -0.5, then +0.8, then -0.3,
			// netting zero: x 0 goes to -0.5, then 0.3, then back to 0.
			EffectMusicController.Instance.Play(M_nextN);
			iTween.MoveTo(AllCircles,iTween.Hash(
				"x",AllCircles.transform.position.x - 0.5f ,
				"speed",15,
				"easetype",iTween.EaseType.linear,
				"oncomplete","NextCircle_B",
				"oncompletetarget",gameObject));
		}
	}
	// 正常点下落
	void NextCircle_A(){
		// 保存物体
		circles_L1 = circles_L2;
		circles_L2 = circles_L3;
		// The fresh list must be in place before Circles_A3 runs, because the new circles add
		// themselves to whatever circles_L3 refers to at that moment.
		circles_L3 = new List<GameObject>();
		// 生成新的点
		if(circles_N > 2){
			// A new column is spawned only while circles_N exceeds 2 before the decrement. At 3,
			// one is spawned and the count becomes 2; at 2, none is spawned and the count becomes
			// 1.
			Circles_A3();
		}
		// 圈数自减
		circles_N --;
	}
	// 摇晃过程 1 
	void NextCircle_B(){
		iTween.MoveTo(AllCircles,iTween.Hash(
			"x",AllCircles.transform.position.x + 0.8f,
			"speed",20,
			"easetype",iTween.EaseType.linear,
			"oncomplete","NextCircle_C",
			"oncompletetarget",gameObject));
	}
	// 摇晃过程 2
	void NextCircle_C(){
		iTween.MoveTo(AllCircles,iTween.Hash(
			"x",AllCircles.transform.position.x - 0.3f,
			"speed",15,
			"easetype",iTween.EaseType.linear));
	}



	/// <summary>
	/// Hits the circle.
	/// </summary>
	void HitCircle(){
		// 击落首个物体
		circles_L1[0].rigidbody.velocity = new Vector3(-20,0,0);
		// 移除结合里的首个物体
		circles_L1.RemoveAt(0);
		// 移除完成后要判断是否是第一个物体删除后执行所有物体往下
		if(circles_L1.Count == 0){
			//打中TIP
			EffectMusicController.Instance.Play(M_hithead);
			// 结束游戏
			isplaying =false;
			// 显示遮罩
			buffle.SetActive(true);
			// 本次打击没有执行next,所以所有层往下左移
			StartCoroutine("Defeat");
		}
		//如果此物体不是第一个物体删除后就执行往下动画
		else{
			// Only the new lowest circle is tweened down 0.6, and Circles_P makes each higher
			// circle follow. HitCircle needs circles_L1 to be non-empty on entry, because it reads
			// index 0 first.
			EffectMusicController.Instance.Play(M_hit);
			//剩余点往下移动
			iTween.MoveTo(circles_L1[0],iTween.Hash(
				"y",circles_L1[0].transform.position.y - 0.6f,
				"speed",15,
				"easetype",iTween.EaseType.linear));
		}
	}

	void Update () {
		// 游戏进行计时器
		if (isplaying) {
			// Uses scaled delta time, so the score does not grow while paused, and it does not
			// grow before GameStart because isplaying is still false.
			score += Time.deltaTime;
		}
		// 圈数显示
		Num_T.text = circles_N.ToString();
		// 时间显示
		Time_T.text = score.ToString("0.0"); 
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so heights are 2 to 6 on level 1, 7 to 18
	/// on level 2 and 1 to 3 on level 3.
	/// </summary>
	void Circles_num(){
		switch(ButtonManager.Chose_level){
		case 1:
			column_height = Random.Range(2,7);
			break;
		case 2:
			column_height = Random.Range(7,19);
			break;
		case 3:
			column_height = Random.Range(1,4);
			break;
		}
	}

	// 对第一组排列容器对象 L1 生成预制件实体
	void Circles_A1(){
		// 容器开关
		ListID = 1;
		// 获取首组总个数
		Circles_num();
		// 实体生成
		for(int i = 0 ;i < column_height ;i++){
			// 判断是否是此组的最后一个
			if(i == column_height-1){
				// 最后一个点为正方形的操作
				circlesID += 1;
			}
			// Circle i sits at y = -1.8 + 0.6i, and the last one uses circlesID + 1. For example,
			// level 1 with height 4 gives sprites 0, 0, 0, 1 at y -1.8, -1.2, -0.6, 0.0; the
			// decrement after the loop restores circlesID.
			Instantiate(circles, new Vector3(0,-1.8f + i * 0.6f,0),Quaternion.identity);
		}
		// 生成最后一个点为正方形的操作结束
		circlesID -= 1;
	}
	void Circles_A2(){
		ListID = 2;
		Circles_num();
		for(int i = 0 ;i < column_height ;i++){
			// 判断是否是此组的最后一个
			if(i == column_height-1){
				circlesID += 1;
			}
			Instantiate(circles, new Vector3(2.8f,-1.8f + i * 0.6f,0),Quaternion.identity);
		}
		circlesID -= 1;
	}
	void Circles_A3(){
		ListID = 3;
		Circles_num();
		for(int i = 0 ;i < column_height ;i++){
			// 判断是否是此组的最后一个
			if(i == column_height-1){
				circlesID += 1;
			}
			Instantiate(circles, new Vector3(5.6f,-1.8f + i * 0.6f,0),Quaternion.identity);
		}
		circlesID -= 1;
	}

	/// <summary>
	/// 排行记录
	/// </summary>
	void RecordManager(){
		// Picks the set of three record keys that belongs to the chosen level.
		switch(ButtonManager.Chose_level){
		case 1:
			Record_E();
			break;
		case 2:
			Record_N();
			break;
		case 3:
			Record_H();
			break;
		}
	}
	
	/// <summary>
	/// Keeps up to three lowest times in E_record1 to E_record3, filling missing keys in order
	/// before ranking. isnew becomes true only when the score displaces a stored time; filling an
	/// empty slot at the end does not set it.
	/// </summary>
	void Record_E () {
		if(!PlayerPrefs.HasKey("E_record1")){
			PlayerPrefs.SetFloat("E_record1", score);
		}else if(!PlayerPrefs.HasKey("E_record2")){
			if(score < PlayerPrefs.GetFloat("E_record1")){
				PlayerPrefs.SetFloat("E_record2", PlayerPrefs.GetFloat("E_record1"));
				PlayerPrefs.SetFloat("E_record1", score);
				GameManager.isnew = true;
			}else{
				PlayerPrefs.SetFloat("E_record2", score);
			}
		}else if(!PlayerPrefs.HasKey("E_record3")){
			if(score < PlayerPrefs.GetFloat("E_record1")){
				PlayerPrefs.SetFloat("E_record3", PlayerPrefs.GetFloat("E_record2"));
				PlayerPrefs.SetFloat("E_record2", PlayerPrefs.GetFloat("E_record1"));
				PlayerPrefs.SetFloat("E_record1", score);
				GameManager.isnew = true;
			}else if(score < PlayerPrefs.GetFloat("E_record2")){
				PlayerPrefs.SetFloat("E_record3", PlayerPrefs.GetFloat("E_record2"));
				PlayerPrefs.SetFloat("E_record2", score);
				GameManager.isnew = true;
			}else{
				PlayerPrefs.SetFloat("E_record3", score);
			}
		}else{
			// All three slots are full, so the score is inserted by shifting the slower entries
			// down: 10, 15, 20 with a score of 12 becomes 10, 12, 15. A score that is not below 20
			// changes nothing.
			if(score < PlayerPrefs.GetFloat("E_record1")){
				PlayerPrefs.SetFloat("E_record3", PlayerPrefs.GetFloat("E_record2"));
				PlayerPrefs.SetFloat("E_record2", PlayerPrefs.GetFloat("E_record1"));
				PlayerPrefs.SetFloat("E_record1", score);
				GameManager.isnew = true;
			}else if(score < PlayerPrefs.GetFloat("E_record2")){
				PlayerPrefs.SetFloat("E_record3", PlayerPrefs.GetFloat("E_record2"));
				PlayerPrefs.SetFloat("E_record2", score);
				GameManager.isnew = true;
			}else if(score < PlayerPrefs.GetFloat("E_record3")){
				PlayerPrefs.SetFloat("E_record3", score);
				GameManager.isnew = true;
			}
		}
	}
	/// <summary>
	/// Same ranking as Record_E, on the N_ keys.
	/// </summary>
	void Record_N () {
		if(!PlayerPrefs.HasKey("N_record1")){
			PlayerPrefs.SetFloat("N_record1", score);
		}else if(!PlayerPrefs.HasKey("N_record2")){
			if(score < PlayerPrefs.GetFloat("N_record1")){
				PlayerPrefs.SetFloat("N_record2", PlayerPrefs.GetFloat("N_record1"));
				PlayerPrefs.SetFloat("N_record1", score);
				GameManager.isnew = true;
			}else{
				PlayerPrefs.SetFloat("N_record2", score);
			}
		}else if(!PlayerPrefs.HasKey("N_record3")){
			if(score < PlayerPrefs.GetFloat("N_record1")){
				PlayerPrefs.SetFloat("N_record3", PlayerPrefs.GetFloat("N_record2"));
				PlayerPrefs.SetFloat("N_record2", PlayerPrefs.GetFloat("N_record1"));
				PlayerPrefs.SetFloat("N_record1", score);
				GameManager.isnew = true;
			}else if(score < PlayerPrefs.GetFloat("N_record2")){
				PlayerPrefs.SetFloat("N_record3", PlayerPrefs.GetFloat("N_record2"));
				PlayerPrefs.SetFloat("N_record2", score);
				GameManager.isnew = true;
			}else{
				PlayerPrefs.SetFloat("N_record3", score);
			}
		}else{
			if(score < PlayerPrefs.GetFloat("N_record1")){
				PlayerPrefs.SetFloat("N_record3", PlayerPrefs.GetFloat("N_record2"));
				PlayerPrefs.SetFloat("N_record2", PlayerPrefs.GetFloat("N_record1"));
				PlayerPrefs.SetFloat("N_record1", score);
				GameManager.isnew = true;
			}else if(score < PlayerPrefs.GetFloat("N_record2")){
				PlayerPrefs.SetFloat("N_record3", PlayerPrefs.GetFloat("N_record2"));
				PlayerPrefs.SetFloat("N_record2", score);
				GameManager.isnew = true;
			}else if(score < PlayerPrefs.GetFloat("N_record3")){
				PlayerPrefs.SetFloat("N_record3", score);
				GameManager.isnew = true;
			}
		}
	}
	/// <summary>
	/// Same ranking as Record_E, on the H_ keys.
	/// </summary>
	void Record_H () {
		if(!PlayerPrefs.HasKey("H_record1")){
			PlayerPrefs.SetFloat("H_record1", score);
		}else if(!PlayerPrefs.HasKey("H_record2")){
			if(score < PlayerPrefs.GetFloat("H_record1")){
				PlayerPrefs.SetFloat("H_record2", PlayerPrefs.GetFloat("H_record1"));
				PlayerPrefs.SetFloat("H_record1", score);
				GameManager.isnew = true;
			}else{
				PlayerPrefs.SetFloat("H_record2", score);
			}
		}else if(!PlayerPrefs.HasKey("H_record3")){
			if(score < PlayerPrefs.GetFloat("H_record1")){
				PlayerPrefs.SetFloat("H_record3", PlayerPrefs.GetFloat("H_record2"));
				PlayerPrefs.SetFloat("H_record2", PlayerPrefs.GetFloat("H_record1"));
				PlayerPrefs.SetFloat("H_record1", score);
				GameManager.isnew = true;
			}else if(score < PlayerPrefs.GetFloat("H_record2")){
				PlayerPrefs.SetFloat("H_record3", PlayerPrefs.GetFloat("H_record2"));
				PlayerPrefs.SetFloat("H_record2", score);
				GameManager.isnew = true;
			}else{
				PlayerPrefs.SetFloat("H_record3", score);
			}
		}else{
			if(score < PlayerPrefs.GetFloat("H_record1")){
				PlayerPrefs.SetFloat("H_record3", PlayerPrefs.GetFloat("H_record2"));
				PlayerPrefs.SetFloat("H_record2", PlayerPrefs.GetFloat("H_record1"));
				PlayerPrefs.SetFloat("H_record1", score);
				GameManager.isnew = true;
			}else if(score < PlayerPrefs.GetFloat("H_record2")){
				PlayerPrefs.SetFloat("H_record3", PlayerPrefs.GetFloat("H_record2"));
				PlayerPrefs.SetFloat("H_record2", score);
				GameManager.isnew = true;
			}else if(score < PlayerPrefs.GetFloat("H_record3")){
				PlayerPrefs.SetFloat("H_record3", score);
				GameManager.isnew = true;
			}
		}
	}

	/// <summary>
	/// Defeat.
	/// </summary>
	IEnumerator Defeat(){
		// 改变生成的首组容器,避免打击所有点后继续生成点
		ListID = 0;
		// 预制件造型ID
		circlesID = 9;
		// 实体生成
		Instantiate(circles, new Vector3(-6,-1.8f,0),Quaternion.identity);
		// The circle spawned at x -6 uses ListID 0, so it joins no list, and sprite 9, which
		// Circles moves toward (0, -1.8) and exempts from off-screen removal. GameOver fires 2.5
		// scaled seconds after the losing hit.
		yield return new WaitForSeconds(0.5f);
		EffectMusicController.Instance.Play(M_defeat);
		// 全部生成后等待执行结束语句
		yield return new WaitForSeconds(2);
		GameEventManager.TriggerGameOver();
	}
	/// <summary>
	/// Count.
	/// </summary>
	IEnumerator Count(){
		// Three beats use sprites 7, 8 and 6. Each scales from 0 to 1 over 0.4 s, plays the count
		// clip at 0.2 s, starts a 0.3 s fade at 0.4 s and lasts 0.8 s, so GameStart fires 1 + 3 ×
		// 0.8 = 3.4 s after OnEnable.
		count.spriteId = 7;
		count.transform.localScale = Vector3.zero;
		yield return new WaitForSeconds(1);
		// Reactivated because the end of the countdown deactivates the object, so a later round
		// starts with it inactive.
		count.gameObject.SetActive(true);
		iTween.ScaleTo(count.gameObject,new Vector3(1,1,1),0.4f);
		yield return new WaitForSeconds(0.2f);
		EffectMusicController.Instance.Play(M_count);
		yield return new WaitForSeconds(0.2f);
		iTween.FadeTo(count.gameObject,0,0.3f);
		yield return new WaitForSeconds(0.4f);
		count.spriteId = 8;
		count.transform.localScale = Vector3.zero;
		count.gameObject.SetActive(true);
		iTween.ScaleTo(count.gameObject,new Vector3(1,1,1),0.4f);
		yield return new WaitForSeconds(0.2f);
		EffectMusicController.Instance.Play(M_count);
		yield return new WaitForSeconds(0.2f);
		iTween.FadeTo(count.gameObject,0,0.3f);
		yield return new WaitForSeconds(0.4f);
		count.spriteId = 6;
		count.transform.localScale = Vector3.zero;
		count.gameObject.SetActive(true);
		iTween.ScaleTo(count.gameObject,new Vector3(1,1,1),0.4f);
		yield return new WaitForSeconds(0.2f);
		EffectMusicController.Instance.Play(M_count);
		yield return new WaitForSeconds(0.2f);
		iTween.FadeTo(count.gameObject,0,0.3f);
		yield return new WaitForSeconds(0.4f);
		count.gameObject.SetActive(false);
		// GameStart hides the overlay and starts the timer.
		GameEventManager.TriggerGameStart();


	}
}
