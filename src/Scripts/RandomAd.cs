/*
 * Shows a randomly picked sprite; every instance reuses the same pick while AdLoaded stays true.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomAd : MonoBehaviour {

	public static bool AdLoaded;
	public static int AdNumber;
	public Sprite[] AdSprite;

	void OnEnable () {
		if (!AdLoaded) {
			AdNumber = Random.Range (0, AdSprite.Length);
			AdLoaded = true;
		}
		GetComponent<Image> ().sprite = AdSprite [AdNumber];
	}
}
