using UnityEngine;
using UnityEngine.UI;

public class RandomAd : MonoBehaviour {

	public static bool AdLoaded;
	public static int AdNumber;
	public Sprite[] AdSprite;

	void OnEnable () {
		if (AdLoaded) {
			return;
		}
		AdNumber = Random.Range (0, AdSprite.Length);
		GetComponent<Image> ().sprite = AdSprite [AdNumber];
		AdLoaded = true;
	}
}
