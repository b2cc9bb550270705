// The start: does the engine's part on stubs/: builds the scene, runs frames, turns commands into input.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using TMPro;

public static class Program {
	public const float step = 0.02f;
	public static Manager manager;
	public static AudioSource wind, dash;
	public static TextMeshProUGUI score;
	public static List<GameObject> clouds = new List<GameObject>();

	/// <summary>
	/// The tag is set to the name, so GameObject.FindWithTag with a name finds the first active
	/// object made with it, and clones from Instantiate keep that tag.
	/// </summary>
	static GameObject Make(string name, params Type[] components) {
		GameObject go = new GameObject(name) { tag = name };
		foreach(Type c in components) go.AddComponent(c);
		return go;
	}

	// sets [SerializeField] fields, as Unity's loader would
	static void Set(Component c, params object[] fields) {
		// fields holds name and value pairs, such as "big", true; a name with no private instance
		// field gives a null FieldInfo, and SetValue on it then throws NullReferenceException.
		for(int i = 0; i < fields.Length; i += 2) {
			c.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
		}
	}

	public static void Load() {
		// Rainbow, Cloud and BigCloud are never passed to Engine.Load, so they stay out of
		// Engine.live and serve only as originals to copy: their own Start and Update never run.
		GameObject rainbow = Make("Rainbow", typeof(SpriteRenderer), typeof(RainbowDash));
		GameObject cloud = Make("Cloud", typeof(SpriteRenderer), typeof(CloudBehaviour));
		GameObject bigCloud = Make("BigCloud", typeof(SpriteRenderer), typeof(CloudBehaviour));
		Set(cloud.GetComponent<CloudBehaviour>(), "rainbow", rainbow, "big", false);
		Set(bigCloud.GetComponent<CloudBehaviour>(), "rainbow", rainbow, "big", true);

		GameObject manage = Make("Manager", typeof(Manager));
		manager = manage.GetComponent<Manager>();
		Set(manager, "windDir", new Vector2(-2, 1), "windSpeed", 2f, "cloudMinSpeed", 0.5f, "cloudMaxSpeed", 1.5f,
			"bigCloudSpeedPenalty", 0.5f, "cloudBoundaries", new Vector2(-12, 8), "shiftTime", 2f,
			"shiftRandBounds", new Vector2(5, 10), "clickCooldown", 0.5f);
		GameObject sound = Make("SoundObj", typeof(SoundManager));
		wind = (AudioSource)sound.AddComponent(typeof(AudioSource));
		dash = (AudioSource)sound.AddComponent(typeof(AudioSource));
		Set(sound.GetComponent<SoundManager>(), "wind", wind, "dashSFX", dash);
		GameObject scoreUI = Make("ScoreUI", typeof(TextMeshProUGUI));
		score = scoreUI.GetComponent<TextMeshProUGUI>();
		GameObject spawner = Make("Spawner", typeof(Spawner));
		spawner.transform.position = new Vector3(10, -3, 0);
		Set(spawner.GetComponent<Spawner>(), "spawnSpan", new Vector2(2, 3), "spawnTick", 0.5f, "spawnChancePerTickPercentage", 60f,
			"bigCloudSpawnChancePercentage", 25f, "clouds", new[] { cloud }, "bigClouds", new[] { bigCloud });

		// Engine.Load replaces the live list and resets coroutines, time and the quit flag, so
		// calling Load again starts over; the single Frame after it runs every Start.
		Engine.Load(manage, sound, scoreUI, Make("TitleCanvas"), Make("PauseCanvas"), Make("InfoPanel"), spawner);
		Engine.Frame(step);
	}

	/// <summary>
	/// Find gives null for a name that is not live, and reading activeSelf then throws.
	/// </summary>
	public static bool Shown(string name) => Engine.live.Find(g => g.name == name).activeSelf;
	static string Shows(bool shown) => shown ? "shown" : "hidden";
	static string Place(GameObject g) {
		Vector3 p = g.transform.position;
		return $"{g.name} at ({p.x:0.00}, {p.y:0.00}), alpha {g.GetComponent<SpriteRenderer>().color.a:0.00}\n";
	}

	public static string Show() {
		Vector2 dir = manager.GetWindDir();
		string s = $"title {Shows(Shown("TitleCanvas"))}, pause {Shows(Shown("PauseCanvas"))}, info {Shows(Shown("InfoPanel"))}; "
			+ $"score \"{score.text}\" {Shows(score.enabled)}\nwind ({dir.x:0.00}, {dir.y:0.00}) at {manager.GetWindSpeed():0.00}, "
			+ $"volume {wind.volume:0.00}; dash played {dash.plays}\n";
		// Show refreshes clouds as a side effect, in live-list order, so click N and the tests
		// number clouds as of the last Show.
		clouds = Engine.live.FindAll(g => g.GetComponent<CloudBehaviour>() != null);
		for(int i = 0; i < clouds.Count; i++) s += $"cloud {i + 1}: {Place(clouds[i])}";
		foreach(GameObject g in Engine.live.FindAll(g => g.GetComponent<RainbowDash>() != null)) s += "rainbow: " + Place(g);
		return s;
	}

	public static string Run(string line) {
		string[] w = line.Trim().Split(' ');
		Action button = w[0] switch { "resume" => manager.Resume, "about" => manager.About, "reset" => manager.ResetGame, "home" => manager.GoHome, _ => null };
		if(w.Length == 1 && button != null) {
			if(!Shown("PauseCanvas")) return "the pause menu is hidden\n";
			button();
		} else if(w.Length == 2 && w[0] == "wait" && float.TryParse(w[1], out float seconds)) {
			// The frame count is seconds / step rounded by Math.Round, which rounds halves to
			// even: wait 0.3 runs 15 frames, and wait 0.01 runs none.
			for(int i = 0; i < Math.Round(seconds / step); i++) Engine.Frame(step);
		} else if(w.Length == 2 && w[0] == "click" && int.TryParse(w[1], out int n)) {
			if(n < 1 || n > clouds.Count) return $"no cloud {n}\n";
			// Frame calls OnMouseDown on this cloud's behaviours after Start and before any Update
			// of the frame.
			Engine.Frame(step, mouse: true, pressed: clouds[n - 1]);
		} else if(w.Length == 1 && (w[0] == "click" || w[0] == "esc")) {
			// A bare click is a mouse press over no object; Frame sets Input afresh on each call,
			// so the key or click lasts one frame only.
			Engine.Frame(step, w[0] == "esc" ? KeyCode.Escape : KeyCode.None, w[0] == "click");
		} else {
			return "commands: wait S, click, click N, esc, resume, about, reset, home\n";
		}
		return "";
	}

	static void Main() {
		Load();
		Console.Write(Show());
		string line;
		while(!Application.quit && (line = Console.ReadLine()) != null) Console.Write(Run(line) + Show());
	}
}
