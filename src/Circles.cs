/*
 * Each spawned circle draws above earlier ones, files itself into the GameManager column list
 * picked by ListID, and follows the circle below it in the first column. It removes itself when it
 * passes the left edge, when the round ends or when Main closes.
 */
using UnityEngine;

public class Circles : MonoBehaviour {

	private tk2dSprite sprite;
	public static int Order;
	
	void Awake () {
		sprite = gameObject.GetComponent<tk2dSprite>();
	}

	void OnEnable(){
		GameEventManager.GameOver += GameOver;
		Order ++;
		// 此造型的ID
		sprite.spriteId = GameManager.circlesID;
		// 此造型的层数   
		transform.renderer.sortingOrder = Order;
		// 父物体指定为所有圆圈的物体
		transform.parent = GameObject.Find("AllCircles").transform;
		// 存储此次所有的圆圈物体
		switch(GameManager.ListID){
		// ListID 0, set by Defeat, matches no case, so that circle joins no list.
		case 1:
			GameManager.circles_L1.Add(gameObject);
			break;
		case 2:
			GameManager.circles_L2.Add(gameObject);
			break;
		case 3:
			GameManager.circles_L3.Add(gameObject);
			break;
		}
	}

	void OnDisable(){
		Destroy(gameObject);
		GameEventManager.GameOver -= GameOver;
	}

	void GameOver(){
		Destroy(gameObject,1);
	}
	
	void Update () {
		Circles_P();
		Disappear();
		if (sprite.spriteId == 9) {
			iTween.MoveTo(gameObject, iTween.Hash("position",new Vector3(0,-1.8f,0),"speed",5,"easetype",iTween.EaseType.linear));
		}
		if(!SceneManager.ismain){
			// 销毁此脚本游戏物体
			Destroy(gameObject);
		}
	}

	// 补位操作
	void Circles_P(){
		// Keeps each circle 0.6 above the previous one in column one, so the rest follow when
		// index 0 is removed and moved down. The last circle left is unparented, so moving
		// AllCircles no longer moves it.
		if(GameManager.circles_L1.IndexOf(gameObject) > 0){
			Vector3 B = GameManager.circles_L1[GameManager.circles_L1.IndexOf(gameObject)-1].transform.position;
			B.y += 0.6f;
			transform.position = B;
		}
		if(GameManager.circles_L1.Count == 1){
			GameManager.circles_L1[0].transform.parent = null;
		}
	}

	// 此物体离显示屏左边看不见时候销毁此物体
	void Disappear(){
		if(transform.position.x < -4.5f && sprite.spriteId != 9){
			rigidbody.velocity = Vector3.zero;
			Destroy(gameObject);
		}
	}


}
