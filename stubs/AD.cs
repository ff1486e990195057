// Stand-in for the interstitial ad service: it fetches nothing and shows nothing, and prints one line a call.
using UnityEngine;

public class AD : MonoBehaviour {

	bool requested;

	public void RequestInterstitial () {
		requested = true;
		Debug.Log ("ad: interstitial requested");
	}

	public void ShowInterstitial () {
		Debug.Log (requested ? "ad: interstitial shown" : "ad: no interstitial to show");
		requested = false;
	}
}
