// The host's part of the gameplay scene: builds what Unity's scene file would hold, runs the frames,
// and turns typed commands into what a player and the physics do.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

public static class Example {
	/// <summary>
	/// Index i names game.UI[i]: Status prints open panels as "i name", and Build opens only index
	/// 5 at the start.
	/// </summary>
	static readonly string[] panelNames = { "level complete", "level failed", "all levels done", "pause", "time up", "HUD",
		"countdown", "unused", "quit warning", "driving controls", "tutorial", "more life", "more time" };
	/// <summary>
	/// The only names that click accepts; each is sent as a message to the scripts on the GamePlay
	/// object, so it must match a method name there.
	/// </summary>
	static readonly string[] buttons = { "Pause", "Resume", "Next", "Retry", "Level", "Menu", "getMoreLife", "cancelMoreLife",
		"getMoreTime", "cancelMoreTime", "warning_cancel", "Quit_app", "hideTutorial", "AD1" };
	// The maker's games that the cross-promotion shows, in the order of GamePlay.AD1.
	static readonly string[] games = { "cityhelicoptersimulatorgame", "flightflypilotsimulator", "flightflysim", "flightsimulator",
		"forageharvestersimulator", "hillClimbdirttrucker", "planeparkingsimulator", "trainsimulatordrive" };
	/// <summary>
	/// Replaced by each Build, so after a reload of Gameplay it refers to the new scene's GamePlay;
	/// the old one tests false once destroyed.
	/// </summary>
	public static GamePlay game;
	static GameObject obstacle, water;
	/// <summary>
	/// The HUD texts in Build's order; Status prints the non-empty ones in this order.
	/// </summary>
	static Text[] hud;

	static void Main (string[] args) {
		Start (args);
		string line;
		// Stops at the end of input, or once Run reports that the scene was left.
		while ((line = Console.ReadLine ()) != null && Run (line)) { }
	}

	// Saves what the main menu and level selection would have saved, and loads the gameplay scene.
	public static void Start (params string[] args) {
		// Clearing first means no value from an earlier Start carries over; the two defaults after
		// it may be overridden by args.
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.SetInt ("car", 1);
		PlayerPrefs.SetInt ("CurrentLevel", 1);
		foreach (var arg in args.Select (a => a.Split ('='))) {
			// Each arg is key=value; VolumeLevel is stored as a float and any other key as an int,
			// so an arg without '=' or with a non-numeric value throws.
			if (arg[0] == "VolumeLevel") PlayerPrefs.SetFloat (arg[0], float.Parse (arg[1]));
			else PlayerPrefs.SetInt (arg[0], int.Parse (arg[1]));
		}
		// Destroys every object of a previous scene, so Build starts from an empty GameObject.all.
		Engine.Clear ();
		// Run compares against this name to tell a reload of this scene from a move to another
		// one.
		Application.loadedLevelName = "Gameplay";
		Build ();
	}

	// Carries out one command and prints the status; false once the game has left this scene.
	public static bool Run (string line) {
		// An empty line has no first word and falls to default, which prints help without running
		// a frame.
		var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		var car = game.PlayerVehicle;
		int frames = 1;
		switch (words.FirstOrDefault ()) {
		// Seconds become whole frames of 1/64 s: wait 1.5 runs 96 frames, and wait 0.01 (0.64
		// frames) rounds to 1.
		case "wait": frames = (int)Math.Round (float.Parse (words[1]) / Engine.FrameTime); break;
		case "park":
			var areas = game.EnemyContainer.transform;
			// The first active child of EnemyContainer; if none is active, park only runs a frame.
			var area = Enumerable.Range (0, areas.childCount).Select (i => areas.GetChild (i).gameObject).FirstOrDefault (g => g.activeSelf);
			if (area) {
				car.transform.position = area.transform.position;
				// Stands in for physics: the car is moved onto the area, and its collider is
				// passed as the trigger's argument.
				area.SendMessage ("OnTriggerEnter", car.GetComponent<Collider> ());
			}
			break;
		case "crash":
			var contact = new ContactPoint { point = car.transform.position };
			// A collision with the object tagged collision, with a single contact at the car's own
			// position.
			car.SendMessage ("OnCollisionEnter", new Collision { gameObject = obstacle, contacts = new[] { contact } });
			break;
		case "water": car.SendMessage ("OnTriggerEnter", water.GetComponent<Collider> ()); break;
		// Rolls the car 90 degrees about z and keeps its heading.
		case "flip": car.transform.eulerAngles = new Vector3 (0, car.transform.eulerAngles.y, 90); break;
		// Engine.Frame resets the key at the end of every frame, so the press is seen in one frame
		// only.
		case "escape": Input.key = KeyCode.Escape; break;
		// Any other second word, or none, falls to default and prints help.
		case "click" when buttons.Contains (words.ElementAtOrDefault (1)): game.gameObject.SendMessage (words[1]); break;
		default: Console.WriteLine ("commands: wait S, park, crash, water, flip, escape, click " + string.Join ("|", buttons)); return true;
		}
		// Stops early once game tests false, which happens when a frame's scene load has destroyed
		// every object.
		for (int i = 0; i < frames && game; i++) Engine.Frame ();
		if (!game) {
			// A new load of Gameplay, as from Retry or Next, is rebuilt here; any other scene ends
			// the command loop.
			if (Application.loadedLevelName != "Gameplay") {
				Console.WriteLine (Application.loadedLevelName + " is not in this project");
				return false;
			}
			Build ();
		}
		Console.WriteLine (Status ());
		return true;
	}

	public static string Status () {
		var shown = Enumerable.Range (0, game.UI.Length).Where (i => game.UI[i].activeSelf).Select (i => i + " " + panelNames[i]);
		var texts = hud.Select (t => t.text).Where (t => t != "");
		// Find sees only active objects, so this is the score_txt of whichever of panels 0, 1, 2
		// and 4 is open.
		var score = GameObject.Find ("score_txt");
		var ad = GameObject.Find ("ad");
		// The arrow's yaw is rounded to whole degrees; the tutorial part is added only while panel
		// 10 is open.
		return "[" + string.Join (", ", shown) + "] " + string.Join (" | ", texts)
			+ (score ? " | " + score.GetComponent<Text> ().text : "")
			+ " | arrow " + Math.Round (game.arrow.transform.eulerAngles.y) + " | sound " + (AudioListener.pause ? "off" : "on")
			+ (ad ? " | ad " + ad.GetComponent<Image> ().sprite.name : "")
			+ (game.UI[10].activeSelf ? " | " + game.tut.First (t => t.activeSelf).name : "");
	}

	static void Build () {
		var root = new GameObject ("GamePlay");
		game = root.AddComponent<GamePlay> ();
		root.AddComponent<TrollyManagement> ();
		root.AddComponent<AD> ();
		root.AddComponent<soundControll> ();
		root.AddComponent<AudioSource> ().enabled = false;
		game.arrow = Child (root, "arrow");

		var canvas = new GameObject ("Canvas");
		game.UI = panelNames.Select ((name, i) => Child (canvas, name, i == 5)).ToArray ();
		hud = new[] { "P_txt", "parking_txt", "Distance_mesh", "coin_txt", "Time", "FPS" }
			.Select (name => Child (game.UI[5], name).AddComponent<Text> ()).ToArray ();
		// The Time text, hud[4], carries the countdown.
		hud[4].gameObject.AddComponent<timer> ();
		Child (game.UI[5], "CollisionSprite").AddComponent<Image> ();
		foreach (int i in new[] { 0, 1, 2, 4 }) Child (game.UI[i], "score_txt").AddComponent<Text> ();
		game.UI[6].AddComponent<Image> ();
		game.StartSprite = new[] { new Sprite { name = "2" }, new Sprite { name = "1" } };
		game.tut = new[] { Child (game.UI[10], "tutorial 0"), Child (game.UI[10], "tutorial 1") };
		// The pause and quit-warning panels each get an ad image whose RandomAd chooses among
		// sprites named after the games.
		foreach (int i in new[] { 3, 8 }) {
			var ad = Child (game.UI[i], "ad");
			ad.AddComponent<Image> ();
			ad.AddComponent<RandomAd> ().AdSprite = games.Select (name => new Sprite { name = name }).ToArray ();
		}

		var prefabs = new GameObject ("Prefabs");
		// Inactive, so no script under Prefabs gets Start or Update; a copy made from a prefab
		// takes that prefab's own active flag, which is true.
		prefabs.SetActive (false);
		var explosion = Child (prefabs, "explosion_asteroid");
		game.Players = new[] { Car (prefabs, "Car1", explosion), Car (prefabs, "Car2", explosion) };
		var area = Child (prefabs, "ParkingArea");
		area.AddComponent<Collider> ();
		area.AddComponent<ParkingTrigger> ();
		game.Enemy_ = new[] { area };

		game._EnemyPosition = new GameObject ("_EnemyPosition");
		// 37 spots on a grid six wide and 30 apart, each turned a quarter turn more than the last:
		// spot 7 lies at (30, 0, 30) facing 270 degrees.
		for (int i = 0; i < 37; i++) {
			var spot = Child (game._EnemyPosition, "spot " + i);
			spot.AddComponent<Renderer> ();
			spot.transform.position = new Vector3 (i % 6 * 30, 0, i / 6 * 30);
			spot.transform.eulerAngles = new Vector3 (0, i * 90 % 360, 0);
		}
		game.EnemyContainer = new GameObject ("EnemyContainer");
		// Tagged objects that crash and water pass as the other side of a contact.
		obstacle = new GameObject ("obstacle") { tag = "collision" };
		water = new GameObject ("water") { tag = "water" };
		water.AddComponent<Collider> ();
		// One frame so that every script's Start has run before the first command.
		Engine.Frame ();
	}

	static GameObject Car (GameObject prefabs, string name, GameObject explosion) {
		var car = Child (prefabs, name);
		// The car starts kinematic, with the driving scripts disabled.
		car.AddComponent<Rigidbody> ().isKinematic = true;
		car.AddComponent<Collider> ();
		car.AddComponent<CarGameplay> ().partical_prefab = explosion;
		car.AddComponent<CarController> ().enabled = false;
		car.AddComponent<CarAudio> ().enabled = false;
		car.AddComponent<CarUserControl> ().enabled = false;
		return car;
	}

	/// <summary>
	/// SetActive here never sends OnEnable, because a new object is already active before the call.
	/// </summary>
	static GameObject Child (GameObject parent, string name, bool active = true) {
		var child = new GameObject (name);
		child.transform.parent = parent.transform;
		child.SetActive (active);
		return child;
	}
}
