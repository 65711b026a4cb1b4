// Stand-in for the iTween tween plug-in: only the calls the game makes. A tween is linear, runs on
// scaled time in the Update of an iTween component on its target, sends "oncomplete" to
// "oncompletetarget" (the target by default) when done, and replaces a running tween of its kind
// (move, scale, fade) on that object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {

	public enum EaseType { linear }

	class Tween {
		public string kind;
		public Vector3 from, to;
		public float time, elapsed;
		public string oncomplete;
		public GameObject oncompletetarget;
	}

	List<Tween> tweens = new List<Tween>();

	public static Hashtable Hash (params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void Init (GameObject target) {
	}

	/// <summary>To "position", or to "x" and "y" in world space, over "time" or at "speed" units a second.</summary>
	public static void MoveTo (GameObject target, Hashtable args) {
		Vector3 to = args.Contains("position") ? (Vector3)args["position"] : target.transform.position;
		if (args.Contains("x")) {
			to.x = Convert.ToSingle(args["x"]);
		}
		if (args.Contains("y")) {
			to.y = Convert.ToSingle(args["y"]);
		}
		Run(target, "move", target.transform.position, to, args);
	}

	public static void ScaleTo (GameObject target, Vector3 scale, float time) {
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo (GameObject target, Hashtable args) {
		Run(target, "scale", target.transform.localScale, (Vector3)args["scale"], args);
	}

	/// <summary>Tweens the alpha of the renderer's colour.</summary>
	public static void FadeTo (GameObject target, float alpha, float time) {
		Run(target, "fade", new Vector3(target.renderer.material.color.a, 0, 0), new Vector3(alpha, 0, 0), Hash("time", time));
	}

	/// <summary>Ends the object's tweens without completing them.</summary>
	public static void Stop (GameObject target) {
		iTween running = target.GetComponent<iTween>();
		if (running != null) {
			running.tweens.Clear();
		}
	}

	static void Run (GameObject target, string kind, Vector3 from, Vector3 to, Hashtable args) {
		Tween tween = new Tween();
		tween.kind = kind;
		tween.from = from;
		tween.to = to;
		tween.time = args.Contains("speed") ? Vector3.Distance(from, to) / Convert.ToSingle(args["speed"]) : Convert.ToSingle(args["time"]);
		tween.oncomplete = (string)args["oncomplete"];
		tween.oncompletetarget = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
		iTween running = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
		running.tweens.RemoveAll(other => other.kind == kind);
		running.tweens.Add(tween);
	}

	void Update () {
		foreach (Tween tween in tweens.ToArray()) {
			tween.elapsed += Time.deltaTime;
			float t = tween.time > 0 ? Math.Min(1, tween.elapsed / tween.time) : 1;
			Vector3 value = Vector3.Lerp(tween.from, tween.to, t);
			if (tween.kind == "move") {
				transform.position = value;
			} else if (tween.kind == "scale") {
				transform.localScale = value;
			} else {
				Color color = renderer.material.color;
				color.a = value.x;
				renderer.material.color = color;
			}
			if (t >= 1) {
				tweens.Remove(tween);
				if (tween.oncomplete != null) {
					tween.oncompletetarget.SendMessage(tween.oncomplete);
				}
			}
		}
	}
}
