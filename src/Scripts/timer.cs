/*
 * Counts timeLeft down while GameStart is set, stops at zero by calling getMoreTimePanel, and
 * shows the whole seconds left every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class timer : MonoBehaviour {

	public static int currentLevel;
	public static float timeLeft;
	GamePlay player_State;
	Text time_txt;

	void Start () {
		player_State = (GamePlay)FindObjectOfType(typeof(GamePlay));
		time_txt = GetComponent<Text> ();
	}

	void Update () {
		if (GamePlay.GameStart && timeLeft > 0) {
			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0) {
				timeLeft = 0;
				player_State.getMoreTimePanel ();
			}
		}
		time_txt.text = "Time : " + (int)timeLeft;
	}
}
