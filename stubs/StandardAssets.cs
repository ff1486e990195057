// Stand-ins for the car scripts of Unity's Standard Assets: empty, as the game only enables them by name.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car {
	public class CarController : MonoBehaviour { }
	public class CarAudio : MonoBehaviour { }
	public class CarUserControl : MonoBehaviour { }
}
