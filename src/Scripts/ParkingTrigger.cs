using UnityEngine;

public class ParkingTrigger : MonoBehaviour {

	public static GameObject PlayerCar;
	public static bool parked;

	// parked outlives a scene load: an area that opens is free to park in
	void OnEnable () {
		parked = false;
	}

	void OnTriggerEnter(Collider collider) {
		// Only the player car counts, and only once until another area is enabled.
		if (collider.gameObject == PlayerCar && !parked) {
			parked = true;
			gameObject.SetActive (false);
			GamePlay player_State = (GamePlay)FindObjectOfType(typeof(GamePlay));
			player_State.enemyDown ();
			player_State.LeveComplete ();
		}
	}
}
