/*
 * Clears the global audio pause, or toggles it and logs the result.
 */
using UnityEngine;

public class soundControll : MonoBehaviour {

	public void sound_ () {
		AudioListener.pause = false;
	}

	public void muteSound () {
		AudioListener.pause = !AudioListener.pause;
		Debug.Log (AudioListener.pause ? "sound off" : "sound on");
	}
}
