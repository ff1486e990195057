/*
 * Watches the player car for two failure cases and reacts to crashes. Tilting past 80 degrees on z
 * in either direction, or entering a trigger tagged water, fails the level through the shared
 * GamePlay object. Hitting an object tagged collision during play spawns a short-lived particle
 * effect, vibrates the device and runs GamePlay's life-loss coroutine.
 */
using UnityEngine;
using System.Collections;

public class CarGameplay : MonoBehaviour {

	public GameObject partical_prefab;
	bool ispartical;
	GameObject particalobject;
	GamePlay player_State;
	bool carActive, carDown;


	// Use this for initialization
	void Start () {
		player_State = (GamePlay)FindObjectOfType(typeof(GamePlay));
		
		ispartical = false;
	}
	
	// Update is called once per frame
	void Update () {

		if (transform.eulerAngles.z < -80) {
			Debug.Log (transform.eulerAngles.z + " --");
				
		}
			
		if (transform.eulerAngles.z > 80 ) {

			// Euler z lies between 0 and 360, so a value between 80 and 280 means the car has
			// rolled onto its side or roof; carDown latches so levelFailed is called only once.
			if (transform.eulerAngles.z < 280 && !carDown) {

				Debug.Log (transform.eulerAngles.z + " ++");
				carDown = true;			
				player_State.levelFailed ();
			}
		}

	}



	void OnTriggerEnter(Collider collider) {
		if(collider.gameObject.tag == "water") 
		{
			player_State.levelFailed ();
		}
	}

	void OnCollisionEnter(Collision collision) {

		if(GamePlay.GameStart && collision.gameObject.tag == "collision" ){
			
			Debug.Log("collision");
			foreach(ContactPoint contact in collision.contacts) { 
				if(!ispartical)
				{  
					particalobject = Instantiate(partical_prefab,contact.point, Quaternion.identity) as GameObject;
					
					killSelf(2f);
					ispartical = true;
				}
			}

			Handheld.Vibrate ();
			StartCoroutine (player_State.collisioneffect());
			// Reset after the loop so the next collision can spawn its own effect, while within
			// one collision only the first contact point spawns one.
			ispartical = false;
		}	
	}


	public void killSelf(float timeKill){
		StartCoroutine (killNow (timeKill));
	}

	public IEnumerator Enemy(){
		yield return new WaitForSeconds (1.0f);
		yield return new WaitForSeconds (0.5f);

	}

	public IEnumerator killNow(float timeKill){
		// Captured before the wait so the effect spawned for this call is the one destroyed, even
		// if particalobject is replaced meanwhile.
		GameObject explosion = particalobject;
		yield return new WaitForSeconds (timeKill);
		Destroy (explosion);
		yield return new WaitForSeconds(0.5f);

	}
}
