/*
 * Shows the end-of-round result table. On enable it hides the new-record badge, slides the table
 * in two legs, prints GameManager.score and picks a circle sprite from ButtonManager.Chose_level.
 * When the first leg ends, Appear_a settles the table and, only if GameManager.isnew is true,
 * starts two coroutines side by side: one pops in the badge, the other plays a sound and spawns
 * fireworks at random spots. OnDisable puts the table, badge tweens and badge scale back to their
 * start state.
 */
using UnityEngine;
using System.Collections;

public class Success : MonoBehaviour {
	
	public tk2dTextMesh score_T;
	public GameObject NewRecord;
	public tk2dSprite Circles;
	public GameObject table;
	public GameObject Fireworks;
	public AudioClip M_Fireworks;
	void OnEnable () {
		NewRecord.SetActive (false);
		iTween.MoveTo(table,iTween.Hash("position",new Vector3(0,-1,-2),"speed",30, "easetype",iTween.EaseType.linear,"oncomplete","Appear_a","oncompletetarget",gameObject));
		// One decimal place, e.g. a score of 8.46 prints "8.5".
		score_T.text = GameManager.score.ToString ("0.0");
		// Levels 1, 2 and 3 map to sprite ids 10, 12 and 11; any other value keeps the sprite from
		// last time.
		switch(ButtonManager.Chose_level)
		{
		case 1:
			Circles.spriteId=10;break;
		case 2:
			Circles.spriteId=12;break;
		case 3:
			Circles.spriteId=11;break;
		}
		
	}
	void OnDisable()
	{

		// Resets the table above the view in world space, the start point for the next slide.
		table.transform.position = new Vector3 (0, 11, -2);
		// Stops any running scale tween first, so it can't write over the scale reset below.
		iTween.Stop(NewRecord);
		// 1.5 is the badge's start size; Record_A grows it to 2 over 0.5 s, then eases it to 1.85
		// over 0.2 s.
		NewRecord.transform.localScale=new Vector3(1.5f,1.5f,1.5f);
	}
	void Appear_a()
	{	
		iTween.MoveTo (table, iTween.Hash ("position", new Vector3 (0, 0, -2), "speed", 15, "easetype", iTween.EaseType.linear));
		// Both coroutines wait 0.5 s first, so the badge pop and the fireworks sound begin
		// together.
		if (GameManager.isnew == true) {
			StartCoroutine("Record_A");
			StartCoroutine("Fireworks_A");
		}
		else
			NewRecord.SetActive(false);

		
	}
	IEnumerator Record_A()
	{
		
		yield return new WaitForSeconds(0.5f);
		NewRecord.SetActive(true);
		iTween.ScaleTo (NewRecord, iTween.Hash ("scale", new Vector3 (2, 2, 2), "time", 0.5f, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.5f);
		iTween.ScaleTo (NewRecord, iTween.Hash ("scale", new Vector3 (1.85f, 1.85f, 1.85f), "time", 0.2f, "easetype", iTween.EaseType.linear));
		
	}
	IEnumerator Fireworks_A()
	{
		
		yield return new WaitForSeconds(0.5f);
		EffectMusicController.Instance.Play(M_Fireworks);
		yield return new WaitForSeconds(1f);
		// Each burst lands at x in [-2.5, 2.5], y in [-2.2, 2.2], z = 0; the copies are not
		// parented or removed here.
		Vector3 vect=new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-2.2f,2.2f),0);
		// The first of twelve bursts comes 1.5 s after start; the uneven waits group them, with
		// the last at 4.55 s.
		Instantiate(Fireworks,vect,Quaternion.identity);
		yield return new WaitForSeconds(0.05f);
		vect=new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-2.2f,2.2f),0);
		Instantiate(Fireworks,vect,Quaternion.identity);
		yield return new WaitForSeconds(0.05f);
		vect=new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-2.2f,2.2f),0);
		Instantiate(Fireworks,vect,Quaternion.identity);
		yield return new WaitForSeconds(0.2f);
		vect=new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-2.2f,2.2f),0);
		Instantiate(Fireworks,vect,Quaternion.identity);
		yield return new WaitForSeconds(0.05f);
		vect=new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-2.2f,2.2f),0);
		Instantiate(Fireworks,vect,Quaternion.identity);
		yield return new WaitForSeconds(0.5f);
		vect=new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-2.2f,2.2f),0);
		Instantiate(Fireworks,vect,Quaternion.identity);
		yield return new WaitForSeconds(0.1f);
		vect=new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-2.2f,2.2f),0);
		Instantiate(Fireworks,vect,Quaternion.identity);
		yield return new WaitForSeconds(1.1f);
		vect=new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-2.2f,2.2f),0);
		Instantiate(Fireworks,vect,Quaternion.identity);
		yield return new WaitForSeconds(0.5f);
		vect=new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-2.2f,2.2f),0);
		Instantiate(Fireworks,vect,Quaternion.identity);
		yield return new WaitForSeconds(0.3f);
		vect=new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-2.2f,2.2f),0);
		Instantiate(Fireworks,vect,Quaternion.identity);
		yield return new WaitForSeconds(0.1f);
		vect=new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-2.2f,2.2f),0);
		Instantiate(Fireworks,vect,Quaternion.identity);
		yield return new WaitForSeconds(0.1f);
		vect=new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-2.2f,2.2f),0);
		Instantiate(Fireworks,vect,Quaternion.identity);
		
		
	}
}
