/*
 * Random uniform scale from 1 to 1.8, then self-destroys after 0.5 seconds.
 */
using UnityEngine;

public class Fireworks : MonoBehaviour {

	void OnEnable () {
		float  Scale = Random.Range(1f,1.8f);
		transform.localScale = new Vector3(Scale, Scale, Scale);
		Destroy(gameObject,0.5f);
	
	}
}
