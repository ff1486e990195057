/*
 * Drives the gameplay scene through Example's commands and checks the printed status line, the
 * panels, the prefs and the engine state after each step. Each test restarts the scene with
 * Example.Start, which clears PlayerPrefs and destroys every object. Static fields such as
 * timer.timeLeft, Time.timeScale and AudioListener.pause carry over from one test to the next.
 * Tests also share the console, so they are not run in parallel.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Tests of the gameplay scene, run from the example's scene and commands.
public class GameplayTests {
	/// <summary>
	/// Console.SetOut sends every write here, including Debug.Log, OpenURL, Vibrate and scene-load
	/// lines, so the tests can search them.
	/// </summary>
	readonly StringWriter output = new StringWriter ();

	public GameplayTests () => Console.SetOut (output);

	/// <summary>
	/// Runs the commands in order, ignoring whether Run left the scene, and returns the status
	/// after the last one.
	/// </summary>
	static string Play (params string[] commands) {
		foreach (var command in commands) Example.Run (command);
		return Example.Status ();
	}

	static GameObject Panel (int i) => Example.game.UI[i];

	[Fact]
	public void LevelStartsWithTheSavedCarAndLevel () {
		Example.Start ("car=2", "CurrentLevel=3");
		var game = Example.game;
		// wait 1.5 is 96 frames; the countdown is expected to be the only open panel.
		Assert.StartsWith ("[6 countdown] ", Play ("wait 1.5"));
		Assert.Equal ("2", Panel (6).GetComponent<Image> ().overrideSprite.name);
		// The test expects the car for level 3 to stand on spot 3.
		Assert.Equal (game._EnemyPosition.transform.GetChild (3).transform.position, game.PlayerVehicle.transform.position);
		Assert.Equal ("Car2(Clone)", game.PlayerVehicle.name);
		Assert.Equal (2, game.EnemyContainer.transform.childCount);
		Play ("wait 1");
		Assert.Equal ("1", Panel (6).GetComponent<Image> ().overrideSprite.name);
		Assert.True (game.EnemyContainer.transform.GetChild (0).gameObject.activeSelf);
		// After 4 s in all, the countdown is expected to give way to the HUD and the driving
		// controls.
		Assert.StartsWith ("[5 HUD, 9 driving controls] Life : 3 | P : 2 | LEVEL : 3 | 0 | Time : 91 |", Play ("wait 1.5"));
		Assert.True (((MonoBehaviour)game.PlayerVehicle.GetComponent ("CarUserControl")).enabled);
		Assert.False (game.PlayerVehicle.GetComponent<Rigidbody> ().isKinematic);
		Play ("wait 1");
		Assert.Contains ("ad: interstitial shown", output.ToString ());
	}

	[Fact]
	public void ArrowStandsAtTheCarAndPointsAtTheParkingArea () {
		Example.Start ("car=2", "CurrentLevel=1");
		Play ("wait 4");
		var arrow = Example.game.arrow.transform;
		var car = Example.game.PlayerVehicle.transform.position;
		// The arrow is expected 1.62 above the car and 0.6 behind it along z.
		Assert.Equal (car + new Vector3 (0, 1.62f, -0.6f), arrow.position);
		var area = Example.game.EnemyContainer.transform.GetChild (0).position;
		// The expected yaw is computed with the same atan2(dx, dz) in degrees as Transform.LookAt,
		// compared to 3 decimal places.
		Assert.Equal (Math.Atan2 (area.x - arrow.position.x, area.z - arrow.position.z) * 180 / Math.PI, arrow.eulerAngles.y, 3);
	}

	[Fact]
	public void ParkingInEachAreaCompletesTheLevel () {
		Example.Start ("car=1", "CurrentLevel=3", "Car1Level=2");
		// The first park drops P from 2 to 1 and raises the coins to 100; the next area is then
		// expected to be active.
		Assert.StartsWith ("[5 HUD, 9 driving controls] Life : 3 | P : 1 | LEVEL : 3 | 100 |", Play ("wait 4", "park"));
		Assert.True (Example.game.EnemyContainer.transform.GetChild (1).gameObject.activeSelf);
		// The second park is expected to end the level, with a score of 5040 and Car1Level raised
		// from 2 to 3.
		Assert.Contains ("[0 level complete] Life : 3 | P : 0 | LEVEL : 3 | 200 | Time : 154 | Score : 5040 |", Play ("park"));
		Assert.Equal (3, PlayerPrefs.GetInt ("Car1Level"));
		// Time and score are expected to stay the same 2 s and 4 s after the level ends.
		Assert.Contains ("| Time : 154 |", Play ("wait 2"));
		Assert.Contains ("| Score : 5040 |", Play ("wait 2"));
		// Next reloads Gameplay, so Run rebuilds it at level 4.
		Assert.Contains ("P : 1 | LEVEL : 4 | 300 |", Play ("click Next", "wait 4", "park"));
	}

	[Fact]
	public void LastLevelOpensTheAllLevelsDonePanel () {
		Example.Start ("CurrentLevel=20");
		// Level 20 is expected to need five parks before panel 2 opens.
		Assert.StartsWith ("[2 all levels done]", Play ("wait 4", "park", "park", "park", "park", "park"));
	}

	[Theory]
	[InlineData ("Coin=100", "[11 more life]")]
	[InlineData ("Coin=99", "[1 level failed]")]
	public void CrashesCostLives (string coins, string atNoLife) {
		// UIcheck=9 keeps the tutorial closed, as the tutorial test shows for UIcheck=6.
		Example.Start (coins, "UIcheck=9");
		Assert.Contains ("Life : 2", Play ("wait 4", "crash"));
		Assert.Contains ("Vibrate", output.ToString ());
		Assert.True (GameObject.Find ("CollisionSprite").GetComponent<Image> ().enabled);
		Assert.True (GameObject.Find ("explosion_asteroid(Clone)"));
		Play ("wait 2");
		Assert.False (GameObject.Find ("CollisionSprite").GetComponent<Image> ().enabled);
		// The collision sprite and the explosion are expected to last less than 2 s.
		Assert.False (GameObject.Find ("explosion_asteroid(Clone)"));
		Assert.StartsWith ("[5 HUD, 9 driving controls] Life : 2", Example.Status ());
		// Two more crashes use up the last of the 3 lives.
		Assert.StartsWith (atNoLife, Play ("crash", "crash", "wait 2"));
		Assert.False (GameObject.Find ("explosion_asteroid(Clone)"));
	}

	[Theory]
	[InlineData ("click getMoreLife", "[5 HUD, 9 driving controls] Life : 1 | P : 1 | LEVEL : 1 | 400 |")]
	[InlineData ("click cancelMoreLife", "[1 level failed] Life : 0 | P : 1 | LEVEL : 1 | 500 |")]
	public void MoreLifeIsBoughtOrTheLevelFails (string choice, string shown) {
		Example.Start ("Coin=500", "UIcheck=9");
		Play ("wait 4", "crash", "crash", "crash", "wait 2");
		// Buying is expected to cost 100 coins (500 down to 400) and give one life; cancelling
		// keeps the 500 coins and fails the level.
		Assert.StartsWith (shown, Play (choice));
	}

	[Fact]
	public void CountdownEndsInMoreTimeOrTimeUp () {
		Example.Start ("Coin=500", "UIcheck=9");
		Play ("wait 2");
		// Compared exactly, so the clock is not expected to run during the 2 s of countdown.
		Assert.Equal (80, timer.timeLeft);
		Assert.Contains ("Time : 79", Play ("wait 2"));
		Assert.StartsWith ("[12 more time]", Play ("wait 80"));
		// More time is expected to cost 100 coins and restart the clock.
		Assert.StartsWith ("[5 HUD, 9 driving controls] Life : 3 | P : 1 | LEVEL : 1 | 400 | Time : 19", Play ("click getMoreTime"));
		Assert.StartsWith ("[12 more time]", Play ("wait 20"));
		Assert.StartsWith ("[4 time up] Life : 3 | P : 1 | LEVEL : 1 | 400 | Time : 0 | Score : 0", Play ("click cancelMoreTime"));
		Example.Start ("UIcheck=9");
		// With no coins, the clock is expected to run straight to the time-up panel.
		Assert.StartsWith ("[4 time up]", Play ("wait 84"));
	}

	[Theory]
	[InlineData ("flip")]
	[InlineData ("water")]
	public void OverturnedOrDrownedCarFailsTheLevel (string command) {
		Example.Start ("CurrentLevel=3", "UIcheck=9");
		Assert.StartsWith ("[1 level failed] Life : 3 | P : 1 | LEVEL : 3 | 100 | Time : 154 | Score : 1000", Play ("wait 4", "park", command));
	}

	[Fact]
	public void PauseStopsTimeAndSoundUntilResumed () {
		Example.Start ("UIcheck=9");
		Play ("wait 4");
		// A timeScale of 0 makes deltaTime 0, so 5 s of waiting leaves the time at 79.
		Assert.StartsWith ("[3 pause] Life : 3 | P : 1 | LEVEL : 1 | 0 | Time : 79 | arrow 31 | sound off", Play ("click Pause", "wait 5"));
		Assert.Equal (0, Time.timeScale);
		Assert.StartsWith ("[5 HUD, 9 driving controls] Life : 3 | P : 1 | LEVEL : 1 | 0 | Time : 78 | arrow 31 | sound on", Play ("click Resume", "wait 1"));
		// After Retry from a pause, the new scene is expected to have sound on again.
		Assert.Contains ("sound on", Play ("click Pause", "click Retry", "wait 4"));
	}

	[Fact]
	public void BackKeyAsksBeforeQuitting () {
		Example.Start ("Coin=500", "UIcheck=9");
		Play ("wait 4", "crash", "crash", "crash", "wait 2", "click getMoreLife");
		Assert.StartsWith ("[8 quit warning]", Play ("escape"));
		Assert.StartsWith ("[5 HUD, 9 driving controls] Life : 1 | P : 1 | LEVEL : 1 | 400", Play ("escape"));
		Assert.StartsWith ("[5 HUD, 9 driving controls]", Play ("escape", "click warning_cancel"));
		Assert.StartsWith ("[8 quit warning]", Play ("escape"));
		// Quit_app loads LevelSelection, so Run returns false.
		Assert.False (Example.Run ("click Quit_app"));
		Assert.Contains ("LevelSelection is not in this project", output.ToString ());
	}

	[Theory]
	[InlineData ("Controller=0", "tutorial 1")]
	[InlineData ("Controller=1", "tutorial 0")]
	public void TutorialShowsOnFirstPlaysByController (string controller, string tutorial) {
		// UIcheck=5 is expected to show the tutorial page chosen by Controller; hideTutorial saves
		// 6, after which no tutorial opens.
		Example.Start (controller, "UIcheck=5");
		Assert.StartsWith ("[5 HUD, 9 driving controls, 10 tutorial]", Play ("wait 4"));
		Assert.EndsWith (tutorial, Example.Status ());
		Assert.StartsWith ("[5 HUD, 9 driving controls] ", Play ("click hideTutorial"));
		Assert.Equal (6, PlayerPrefs.GetInt ("UIcheck"));
		Example.Start (controller, "UIcheck=6");
		Assert.StartsWith ("[5 HUD, 9 driving controls] ", Play ("wait 4"));
	}

	[Fact]
	public void CrossPromotionOpensThePageOfTheGameShown () {
		Example.Start ("UIcheck=9");
		Play ("wait 4");
		for (int i = 0; i < 3; i++) {
			// The text after "| ad " is the sprite's name, because the tutorial part is absent
			// while panel 10 is closed.
			var shown = Play ("click Pause").Split ("| ad ")[1];
			Play ("click AD1", "click Resume");
			Assert.Matches ("OpenURL .*" + shown + "\\b", output.ToString ().Split ('\n').Last (l => l.StartsWith ("OpenURL")));
		}
	}

	[Theory]
	[InlineData ("click Next", "LEVEL : 3")]
	[InlineData ("click Retry", "LEVEL : 2")]
	[InlineData ("click Level", "LevelSelection is not in this project")]
	[InlineData ("click Menu", "MainMenu is not in this project")]
	public void AfterALevelTheButtonsLeadOn (string button, string next) {
		Example.Start ("CurrentLevel=2", "UIcheck=9");
		Play ("wait 4", "park", button, "wait 4");
		// The last status line, or the line naming a scene that is not in the project.
		Assert.Contains (next, output.ToString ().Split ('\n').Last (l => l.StartsWith ("[") || l.Contains ("not in")));
	}
}
