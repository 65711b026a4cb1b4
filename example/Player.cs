// The start: plays the Unity player's part for the game in src/. It builds the scene the scripts
// expect, runs frames, turns taps into the buttons' messages and prints what a player would see
// and hear. Commands, one a line on standard input: tap BUTTON, wait SECONDS, key Escape, look.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Player {

	// The children of each screen, in SceneManager.SceneName order.
	static readonly string[][] Children = {
		new[] { "Chose_Easy", "Chose_Normal", "Chose_Hard", "Chose_Back" },
		new[] { "Ending_Retry", "Ending_Home" },
		new[] { "HelpID" },
		new[] { "buffle", "count", "Time_T", "Num_T", "Main_Hit", "Main_Next" },
		new[] { "Pause_Retry", "Pause_Home" },
		new[] { "table", "First", "Second", "Third", "Me", "Rank_Back" },
		new[] { "Title_Start", "Title_Rank", "music" },
		new[] { "table", "score_T", "Circles", "NewRecord", "Success_Retry", "Success_Home" }
	};
	const string Sprites = " HelpID count music Circles ";
	const string Texts = " Time_T Num_T First Second Third score_T ";
	const string Renderers = " Chose_Easy Chose_Normal Chose_Hard count Ending_Retry Ending_Home Pause_Retry Pause_Home Success_Retry Success_Home ";

	// Buttons that send NAMEDown, NAMEOnClick and NAMEUp; those that send NAMEOnClick alone.
	const string Pressed = " Title_Start Title_Rank Chose_Easy Chose_Normal Chose_Hard Chose_Back Main_Hit Main_Next Rank_Back Retry Home ";
	const string Clicked = " Title_Help Pause_Back Rank_E Rank_N Rank_H music ";

	static readonly string[] names = Enum.GetNames(typeof(SceneManager.SceneName));
	static List<GameObject> all;
	static GameObject[] screens;
	static GameObject buttons;

	public static void Main () {
		Build();
		string line;
		while ((line = Console.ReadLine()) != null && Command(line)) {
		}
	}

	/// <summary>
	/// Builds the scene as Unity loads it: every object inactive while its fields are wired, then
	/// the audio objects, AllCircles, Title, SceneManager and ButtonManager activated in that order.
	/// </summary>
	public static void Build () {
		Engine.Clear();
		all = new List<GameObject>();
		Make(null, "BackgroundMusicController", typeof(AudioSource), typeof(BackgroundMusicController));
		Make(null, "EffectMusicController", typeof(AudioSource), typeof(EffectMusicController));
		Make(null, "PlayerPrefsController", typeof(PlayerPrefsController));
		Make(null, "AllCircles");
		screens = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++) {
			Type script = names[i] == "Main" ? typeof(GameManager) : names[i] == "Rank" ? typeof(Rank) : names[i] == "Success" ? typeof(Success) : null;
			screens[i] = script == null ? Make(null, names[i]) : Make(null, names[i], script);
			foreach (string child in Children[i]) {
				List<Type> parts = new List<Type>();
				if (Sprites.Contains(" " + child + " ")) {
					parts.Add(typeof(tk2dSprite));
				}
				if (Texts.Contains(" " + child + " ")) {
					parts.Add(typeof(tk2dTextMesh));
				}
				if (Renderers.Contains(" " + child + " ")) {
					parts.Add(typeof(Renderer));
				}
				Make(screens[i], child, parts.ToArray());
			}
		}
		Make(null, "Change", typeof(Renderer));
		Make(null, "SceneManager", typeof(SceneManager));
		buttons = Make(null, "ButtonManager", typeof(ButtonManager));
		Engine.TakeOut(Make(null, "circles", typeof(tk2dSprite), typeof(Renderer), typeof(Rigidbody), typeof(Circles)));
		Engine.TakeOut(Make(null, "Fireworks", typeof(Fireworks)));
		Find(Screen("Main"), "count").SetActive(false);
		Find(Screen("Success"), "NewRecord").transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		foreach (GameObject obj in all) {
			foreach (MonoBehaviour script in obj.GetComponents<MonoBehaviour>()) {
				if (script.GetType().Assembly == typeof(GameManager).Assembly) {
					Wire(script);
				}
			}
		}
		foreach (string name in new[] { "BackgroundMusicController", "EffectMusicController", "PlayerPrefsController", "AllCircles", "Title", "SceneManager", "ButtonManager" }) {
			Find(null, name).SetActive(true);
		}
	}

	// A screen's children are made active; the objects on top inactive, to be woken once wired.
	static GameObject Make (GameObject parent, string name, params Type[] components) {
		GameObject obj = new GameObject(name);
		obj.SetActive(parent != null);
		if (parent != null) {
			obj.transform.parent = parent.transform;
		}
		foreach (Type type in components) {
			obj.AddComponent(type);
		}
		all.Add(obj);
		return obj;
	}

	// The owner's child of that name, else any object of that name.
	static GameObject Find (GameObject owner, string name) {
		return all.Find(obj => obj.name == name && owner != null && obj.transform.parent == owner.transform) ?? all.Find(obj => obj.name == name);
	}

	// Every public field: a clip named like the field, the screens, or the object of the field's name.
	static void Wire (MonoBehaviour script) {
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if (field.FieldType == typeof(AudioClip)) {
				field.SetValue(script, new AudioClip(field.Name));
			} else if (field.FieldType == typeof(GameObject[])) {
				field.SetValue(script, screens);
			} else if (field.FieldType == typeof(GameObject)) {
				field.SetValue(script, Find(script.gameObject, field.Name));
			} else {
				field.SetValue(script, Find(script.gameObject, field.Name).GetComponent(field.FieldType));
			}
		}
	}

	public static GameObject Screen (string name) {
		return screens[Array.IndexOf(names, name)];
	}

	/// <summary>Runs one command; false once the app has been left.</summary>
	public static bool Command (string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Console.WriteLine("> " + line);
		if (words.Length == 2 && words[0] == "tap") {
			Tap(words[1]);
		} else if (words.Length == 2 && words[0] == "wait") {
			for (int frame = 0; frame < Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60) && !EasySDK.exited; frame++) {
				Engine.Frame();
			}
		} else if (words.Length == 2 && words[0] == "key") {
			Engine.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
			Engine.Frame();
		} else if (line.Trim() == "look") {
			Console.Write(Look());
		} else if (words.Length > 0) {
			Console.WriteLine("commands: tap BUTTON, wait SECONDS, key Escape, look");
		}
		return !EasySDK.exited;
	}

	/// <summary>One press, taken only when its screen is open and nothing covers it.</summary>
	public static void Tap (string button) {
		string name = button.EndsWith("_Retry") ? "Retry" : button.EndsWith("_Home") ? "Home" : button;
		string[] messages = { name };
		if (Pressed.Contains(" " + name + " ")) {
			messages = new[] { name + "Down", name + "OnClick", name + "Up" };
		} else if (Clicked.Contains(" " + name + " ")) {
			messages = new[] { name + "OnClick" };
		} else if (name == "Help" || name == "Pause") {
			messages = new[] { name + "_OnClick" };
		} else if (name != "Title_Umeng" && name != "Title_Share") {
			Console.WriteLine("no button " + button);
			return;
		}
		string screen = button == "music" ? "Title" : button == "Pause" ? "Main" : button.Split('_')[0];
		if (!Screen(screen).activeSelf || Find(null, "Change").activeSelf
			|| screen == "Title" && (Screen("Chose").activeSelf || Screen("Help").activeSelf || Screen("Rank").activeSelf)
			|| screen == "Main" && (Screen("Pause").activeSelf || Screen("Success").activeSelf || Find(Screen("Main"), "buffle").activeSelf)) {
			Console.WriteLine("tap " + button + " not taken");
			return;
		}
		foreach (string message in messages) {
			buttons.SendMessage(message);
		}
	}

	/// <summary>The open screens with their active objects, the fireworks, the columns and the music.</summary>
	public static string Look () {
		StringBuilder text = new StringBuilder();
		foreach (GameObject screen in screens) {
			if (screen.activeSelf) {
				text.Append(screen.name + ":");
				foreach (Transform child in screen.transform) {
					if (child.gameObject.activeSelf) {
						text.Append(" " + child.gameObject.name + Shown(child.gameObject));
					}
				}
				text.AppendLine();
			}
		}
		if (Find(null, "Change").activeSelf) {
			text.AppendLine("cover: Change");
		}
		text.AppendLine("fireworks: " + Engine.objects.FindAll(obj => obj.GetComponent<Fireworks>() != null).Count);
		text.AppendLine("columns: " + Column(GameManager.circles_L1) + " | " + Column(GameManager.circles_L2) + " | " + Column(GameManager.circles_L3));
		AudioSource music = BackgroundMusicController.Instance.audio;
		text.AppendLine("music: " + (music.isPlaying ? music.clip.name : "none") + (music.mute ? " (muted)" : ""));
		return text.ToString();
	}

	static string Shown (GameObject obj) {
		tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
		tk2dTextMesh mesh = obj.GetComponent<tk2dTextMesh>();
		return sprite != null ? "[" + sprite.spriteId + "]" : mesh != null ? "\"" + mesh.text + "\"" : "";
	}

	static string Column (List<GameObject> column) {
		return string.Join(" ", column.ConvertAll(circle => circle.GetComponent<tk2dSprite>().spriteId));
	}
}
