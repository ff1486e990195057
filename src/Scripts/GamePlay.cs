/*
 * Runs one parking level. It spawns the chosen car at the first spawn point of the level's path
 * and inactive target cars at the others, then activates them one at a time as each is parked,
 * while tracking lives, coins, time and score. The Initialize coroutine fixes the order: car and
 * path first, then HUD lookups and timer, then a countdown before physics is released. Progress is
 * kept in PlayerPrefs and in statics such as GameStart, which each end-of-level method checks and
 * clears so only the first of complete, time-up or fail takes effect. SetActiveItem switches UI
 * panels, and lastUi records which layout to restore.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GamePlay : MonoBehaviour {

	public static bool GameStart;
	public Sprite[] StartSprite;
	public GameObject[] UI;
	public GameObject[] Players;
	public GameObject[] tut;
	public GameObject[] joint;
	public GameObject arrow,shadow,Force;

	[HideInInspector]
	public GameObject PlayerVehicle;
	[HideInInspector]
	public int CarNumber;
	[HideInInspector]
	public int currentlevel;

	public static int ParkingAreaLeft;
	public GameObject EnemyContainer;
	Image CollisionSprite;
	Text PText,fps,parking_txt,Coin_txt,Distance_Text;
	bool sceneLoaded,showTime;
	GameObject[] parkingArea;
	GameObject player;
	int totalParking,totalParked, levelname,life,lastUi;
	public static GameObject parkingBG;
	int totalCoin,levelscore;
	/// <summary>
	/// Indexed by currentlevel-1; _RandomNumber rejects any spawn index above the entry for the
	/// current level.
	/// </summary>
	int[] tempObj,newvalue,oldValue=new int[0],playerPostion = new int[]{0,21,3,8,9,4,1,14,13,16,17,8,15,11,15,16,17,13,12,1};
	/// <summary>
	/// Both tables are indexed [CarNumber-1, currentlevel-1]; loadGameAssets adds the two entries
	/// plus 10, so car 1 at level 1 starts with 20+50+10 = 80 seconds.
	/// </summary>
	int[,] levelTimer = new int[,]{{20,35,100,95,105,80,85,120,105,110,150,140,100,210,175,170,165,210,180,180},{15,25,60,80,85,70,80,85,110,70,115,115,90,160,155,155,200,200,130,170}};
	int[,] extraTime = new int[,]{{50,50,45,45,40,40,35,35,30,30,25,25,20,20,15,15,10,10,5,5},{25,25,22,22,20,20,16,16,15,15,12,12,10,10,7,7,5,5,5,5}};
	int randomNumber,parkingAreaAdded,nextValue;
	bool newValue,playerPlaced;
	public static int levelDone;
	soundControll soundhandler;
	public GameObject _EnemyPosition;
	public GameObject[] Enemy_;
	TrollyManagement trollyData;
	GameObject carload;
	AD Ad;
	public static bool trollyAttached;
	int postionNumber;




	// Use this for initialization
	void Start () {

		Ad = (AD)GetComponent (typeof(AD));
		GameStart = false;
		Time.timeScale = 1;
		sceneLoaded = false;
		levelDone = 0;
		StartCoroutine (Initialize ());
	
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		soundhandler = transform.GetComponent<soundControll> ();
		soundhandler.sound_ ();
	}

	IEnumerator Initialize(){
		// Must be set before loadCar and arrowDistance, which both read its tables.
		trollyData = GetComponent<TrollyManagement> ();
		loadCar ();
		loadGameAssets();
		tempObj = new int[]{ 6 };
		SetActiveItem (tempObj);
		lastUi = 6;
		arrowDistance (0);

		yield return new WaitForSeconds (.1f);
		Ad.RequestInterstitial();
		var carController = PlayerVehicle.GetComponent("CarController") as MonoBehaviour;

		var carAudio = PlayerVehicle.GetComponent("CarAudio") as MonoBehaviour;
		var carUserControl = PlayerVehicle.GetComponent("CarUserControl") as MonoBehaviour;

		carController.enabled = true;
		carAudio.enabled = true;
		carUserControl.enabled = true;

		transform.GetComponent<AudioSource> ().volume = PlayerPrefs.GetFloat("VolumeLevel");	
		transform.GetComponent<AudioSource> ().enabled = true;



		yield return new WaitForSeconds (1);
		int uicheck = PlayerPrefs.GetInt ("UIcheck");


		// The first path entry places the player, so the last parkingArea slot stays empty; for a
		// path {3,5,4} two targets fill slots 0 and 1 and totalParking is 2.
		totalParking = (parkingArea.Length-1);
		ParkingAreaLeft = totalParking;
		UI[6].gameObject.GetComponent<Image> ().overrideSprite = StartSprite [0];

		yield return new WaitForSeconds (1);
		UI[6].gameObject.GetComponent<Image> ().overrideSprite = StartSprite [1];
		parkingArea[0].SetActive(true);

		yield return new WaitForSeconds (1);
		GameStart = true;
		updateStatus ();
		// The tutorial layout shows only on level 1 while UIcheck is at most 5; hideTutorial adds
		// one each time, so it appears for six attempts.
		if (currentlevel == 1 && uicheck <= 5) {
			tempObj = new int[]{ 5, 9, 10 };
			SetActiveItem (tempObj);
			tutorial ();
			lastUi = 3;
		} else {
			tempObj = new int[]{ 5, 9};
			SetActiveItem (tempObj);
			lastUi = 9;
		}
		// The car stays kinematic through the countdown and is only released here.
		PlayerVehicle.GetComponent<Rigidbody> ().isKinematic = false;

		sceneLoaded = true;


		yield return new WaitForSeconds (1f);
		Ad.ShowInterstitial();
		yield return new WaitForSeconds (3f);
		Ad.RequestInterstitial();
	}

	// Update is called once per frame
	void Update () {
		// totalParking-ParkingAreaLeft equals the number already parked, which is the index of the
		// current target; once all are parked it points at the empty last slot, and Unity's null
		// check skips the LookAt.
		if (GameStart && parkingArea.Length > 0 && sceneLoaded && parkingArea[totalParking-ParkingAreaLeft]) {
			arrow.transform.LookAt (parkingArea[totalParking-ParkingAreaLeft].transform);
		}

		if (Input.GetKeyDown (KeyCode.Escape) && sceneLoaded) {
			RandomAd.AdLoaded = false;
			// Escape toggles the pause panel UI[8]; closing it restores the layout recorded in
			// lastUi, with 9 and 3 mapping to multi-panel layouts.
			if (!UI [8].activeSelf) {
				tempObj = new int[]{ 8 };
				SetActiveItem (tempObj);
				Time.timeScale = 0;
			} else {
				Time.timeScale = 1;
				if (lastUi == 9) {
					tempObj = new int[]{ 5,9 };
					SetActiveItem (tempObj);
				}else if (lastUi == 3) {
					tempObj = new int[]{ 5, 9,10 };
					SetActiveItem (tempObj);
				} else {
					tempObj = new int[]{ lastUi };
					SetActiveItem (tempObj);
				}	

			}
		}

	}

	public void updateStatus(){
		Coin_txt.text = PlayerPrefs.GetInt ("Coin") + "";
		PText.text = "Life : " + life;
		parking_txt.text = "P : " + ParkingAreaLeft;
		Distance_Text.text = "LEVEL : " + currentlevel;
	}

	public void tutorial(){	
		int controllerNum = PlayerPrefs.GetInt ("Controller");

		if (currentlevel > 1) {
			return;
		}
		if (controllerNum == 0) {
			tut [1].SetActive (true);
			tut [0].SetActive (false);
		} else {
			tut [1].SetActive (false);
			tut [0].SetActive (true);
		}
	}

	public void hideTutorial(){
		Debug.Log ("hideTut");
		PlayerPrefs.SetInt ("UIcheck",PlayerPrefs.GetInt ("UIcheck")+1);
		tempObj = new int[]{ 5, 9 };
		SetActiveItem (tempObj);
		lastUi = 9;
	}

	public void coinCollect(){
		totalCoin+=100;
		PlayerPrefs.SetInt ("Coin",PlayerPrefs.GetInt ("Coin")+100);
		Debug.Log (totalCoin);
		updateStatus ();
	}

	public void arrowDistance(int i){
	// Indexed by CarNumber-1 for the car and i for the position within that car's list.
	arrow.transform.localPosition = trollyData.arrowDistance [CarNumber-1] [i];

	}	

	public void loadCar(){
		
		CarNumber = PlayerPrefs.GetInt ("car");
		if (CarNumber == 1) {
			levelname = PlayerPrefs.GetInt("Car1Level")+1;
			Debug.Log (levelname+" levelname");
		} else if (CarNumber == 2) {
			levelname = PlayerPrefs.GetInt("Car1Level")+1;
			Debug.Log (levelname+" levelname");
		}
		PlayerVehicle = Instantiate (Players [CarNumber-1], transform.position, transform.rotation) as GameObject;
		// Parenting this object to the spawned car makes it move with the car.
		transform.parent = PlayerVehicle.transform;
		PlayerPrefs.SetString ("carName",PlayerVehicle.name);
		GameStart = true;


		ParkingTrigger.PlayerCar = PlayerVehicle;

		// Each slot starts at 100 so _RandomNumber compares against a value outside the child
		// indices it draws; spawn markers are hidden so only the spawned cars are seen.
		newvalue = new int[_EnemyPosition.transform.childCount];

		for (int i = 0; i < _EnemyPosition.transform.childCount; i++) {
			newvalue [i] = 100;
			_EnemyPosition.transform.GetChild (i).GetComponent<Renderer> ().enabled = false;
		}

		currentlevel = PlayerPrefs.GetInt ("CurrentLevel");
		// Sized to the full path, but only entries after the first are stored, in path order, so
		// parkingArea[0] is the first target.
		parkingArea = new GameObject[trollyData.levelPath [currentlevel-1].Length];

		for (int i = 0; i < trollyData.levelPath [currentlevel-1].Length; i++) {

			// The first path entry is used only to place the player car and is skipped for
			// spawning.
			if (!playerPlaced) {
				playerPlaced = true;
				PlayerVehicle.transform.rotation = _EnemyPosition.transform.GetChild (trollyData.levelPath [currentlevel-1] [i]).transform.rotation;
				PlayerVehicle.transform.position = _EnemyPosition.transform.GetChild (trollyData.levelPath [currentlevel-1] [i]).transform.position;
				continue;
			}
			GameObject EnemyCar = Instantiate (Enemy_[0], _EnemyPosition.transform.GetChild (trollyData.levelPath [currentlevel-1] [i]).transform.position, _EnemyPosition.transform.GetChild (trollyData.levelPath [currentlevel-1] [i]).transform.rotation) as GameObject;
			EnemyCar.transform.parent = EnemyContainer.transform;
			// Targets start inactive; Initialize activates parkingArea[0] and enemyDown activates
			// the rest one at a time.
			EnemyCar.SetActive (false);
			parkingArea [parkingAreaAdded] = EnemyCar;
			parkingAreaAdded++;
		}

	}



	/// <summary>
	/// Draws a random spawn index and retries by recursion until it is neither already in newvalue
	/// nor above playerPostion for the current level, then stores it at newvalue[nextValue].
	/// </summary>
	void _RandomNumber(){
		randomNumber = Random.Range (0, _EnemyPosition.transform.childCount);
		oldValue = new int[newvalue.Length];
		newValue = true;
		for (int i = 0; i < newvalue.Length; i++) {
			oldValue [i] = newvalue [i];
					
			if (randomNumber == newvalue[i] || randomNumber > playerPostion[currentlevel-1] ) {
				newValue = false;
			}
		}

		if (newValue) {
			newvalue [nextValue] = randomNumber;
			nextValue++;
					
		} else {
			_RandomNumber ();
		}
	}

	public void loadGameAssets(){
		timer.currentLevel = currentlevel;
		timer.timeLeft = levelTimer[CarNumber-1,currentlevel-1]+extraTime[CarNumber-1,currentlevel-1]+10;
		// Each HUD element is looked up by name in the scene, so renaming any of them breaks this
		// lookup.
		CollisionSprite = GameObject.Find ("CollisionSprite").GetComponent<Image> ();
		CollisionSprite.enabled = false;
		life  = 3;
		fps = GameObject.Find ("FPS").GetComponent<Text> ();
		fps.gameObject.SetActive(true);
		PText = GameObject.Find ("P_txt").GetComponent<Text> ();
		PText.resizeTextMaxSize = 12;
		parking_txt = GameObject.Find ("parking_txt").GetComponent<Text> ();
		parking_txt.resizeTextMaxSize = 12;
		Coin_txt = GameObject.Find ("coin_txt").GetComponent<Text> ();
		Coin_txt.resizeTextMaxSize = 12;
		Distance_Text = GameObject.Find ("Distance_mesh").GetComponent<Text> ();
		Distance_Text.resizeTextForBestFit = true;
		Distance_Text.resizeTextMaxSize = 12;
		Distance_Text.horizontalOverflow = HorizontalWrapMode.Overflow;
		updateStatus ();
	}


	public void warning_cancel(){
		Time.timeScale = 1;
		RandomAd.AdLoaded = false;
		if (lastUi == 9) {
			tempObj = new int[]{ 5,9 };
			SetActiveItem (tempObj);
		}else {
			tempObj = new int[]{ lastUi };
			SetActiveItem (tempObj);
		}	
	
	}

	public void Quit_app(){
		Time.timeScale = 1;
		Application.LoadLevel ("LevelSelection");
	}

	/// <summary>
	/// totalParked goes up as ParkingAreaLeft goes down, so after the decrement it indexes the next
	/// target; with none left, no target is activated and LeveComplete can proceed.
	/// </summary>
	public void enemyDown(){
		ParkingAreaLeft -=1;
		totalParked+=1;
		coinCollect ();

		if (ParkingAreaLeft == 0) {
			return;
		}
		parkingArea[totalParked].SetActive(true);
		ParkingTrigger.parked = false;
		
	}


	public IEnumerator collisioneffect(){
		// Lives are not decremented below zero.
		if (life > 0) {
			life--;
		}
		updateStatus ();
		CollisionSprite.enabled = true;
		yield return new WaitForSeconds (1.5f);
		CollisionSprite.enabled = false;
		// With no lives left the player is offered panel 11 only if a 100-coin purchase is
		// affordable; otherwise the level fails.
		if (life <= 0 && PlayerPrefs.GetInt ("Coin") >= 100) {
			tempObj = new int[]{ 11 };
			SetActiveItem (tempObj);
			lastUi = 11;
		}else if(life <= 0){
			levelFailed ();
		}

	}

	public void getMoreLife(){
		// Ignored once the game has ended or while the fail panel (lastUi 1) is showing.
		if (!GameStart || lastUi == 1) {
			return;
		}
		Players [CarNumber-1].GetComponent<Rigidbody> ().drag = 0.05f;

		if (PlayerPrefs.GetInt ("Coin") >= 100) {
			life++;
			int coin = PlayerPrefs.GetInt ("Coin");
			PlayerPrefs.SetInt ("Coin",coin-100);
			updateStatus ();
			tempObj = new int[]{ 5,9 };
			SetActiveItem (tempObj);
			lastUi = 9;
		}else{
			levelFailed ();
		}

	}

	public void cancelMoreLife(){
		levelFailed ();
	}

	public void getMoreTimePanel(){
		if (PlayerPrefs.GetInt ("Coin") >= 100) {
			tempObj = new int[]{ 12 };
			SetActiveItem (tempObj);
			lastUi = 12;
		}else{
			Timeup ();
		}
	}

	public void getMoreTime(){
		if (!GameStart) {
			return;
		}
		Players [CarNumber-1].GetComponent<Rigidbody> ().drag = 0.05f;

		if (PlayerPrefs.GetInt ("Coin") >= 100) {
			// Each purchase adds 20 seconds for 100 coins.
			timer.timeLeft+=20;
			int coin = PlayerPrefs.GetInt ("Coin");
			PlayerPrefs.SetInt ("Coin",coin-100);
			updateStatus ();
			tempObj = new int[]{ 5,9 };
			SetActiveItem (tempObj);
			lastUi = 9;
		}else{
			Timeup ();
		}
	}

	public void cancelMoreTime(){
		Timeup ();
	}

	/// <summary>
	/// Hides every UI entry, then shows those whose index appears in obj; indices outside UI are
	/// ignored.
	/// </summary>
	public void SetActiveItem(int[] obj){
		for (int i = 0; i < UI.Length; i++) {
			if (UI[i]) {
				UI [i].SetActive(false);
			}
		
			for (int x=0;x< obj.Length;x++){
				if(obj[x] == i){
					UI [i].SetActive(true);
				}
			}
			
		}
	}

	/// <summary>
	/// Destroys every element except the one at index carN.
	/// </summary>
	public void DeleteUnusedItem(GameObject[] obj,int carN){
		int i = 0;
		foreach (GameObject item in obj) {
			if (i == carN) {
				i++;
				continue;
			}			
			Destroy (item);
			i++;
		}
	}

	public void Pause(){
		Ad.ShowInterstitial();
		RandomAd.AdLoaded = false;
		Debug.Log("Pause");
		Time.timeScale = 0;
		tempObj = new int[]{ 3 };
		SetActiveItem (tempObj);
		lastUi = 3;
		soundhandler.muteSound ();
	}
	public void Resume(){
		Time.timeScale = 1;
		tempObj = new int[]{ 5,9 };
		SetActiveItem (tempObj);
		lastUi = 9;
		// muteSound is called on both pause and resume.
		soundhandler.muteSound ();
		Ad.RequestInterstitial();
	}
	public void Next(){
		Debug.Log("Next");
		PlayerPrefs.SetInt ("CurrentLevel", currentlevel + 1);
		Application.LoadLevel (Application.loadedLevelName);

	}
	public void Retry(){
		// Time.timeScale is global and survives the scene load, so it is reset to 1 before
		// loading.
		Time.timeScale = 1;
		Application.LoadLevel (Application.loadedLevelName);
		Debug.Log ("Retry");
	}
	public void Level(){
		Debug.Log ("Level");
		Time.timeScale = 1;
		Application.LoadLevel ("LevelSelection");
	}

	public void Menu(){

		Debug.Log ("Menu");
		Time.timeScale = 1;
		Application.LoadLevel ("MainMenu");
	}
	public void LeveComplete(){
		if (ParkingAreaLeft != 0) {
			return;
		}

		if (!GameStart) {
			return;
		}
		GameStart=false;
		PlayerVehicle.GetComponent<Rigidbody> ().drag = 5f;

		// levelname is the highest unlocked level plus one, so the unlock counter advances only
		// when that level is cleared and the level is below 20.
		if (levelname == currentlevel && currentlevel < 20) {

			int levelCar1 = PlayerPrefs.GetInt ("Car1Level");

			PlayerPrefs.SetInt ("Car1Level", levelCar1 + 1);
		}

		// Level 20 shows panel 2; any other completion shows panel 0.
		if (currentlevel == 20) {
			tempObj = new int[]{ 2 };
			SetActiveItem (tempObj);
			lastUi = 2;
		} else {
			tempObj = new int[]{ 0 };
			SetActiveItem (tempObj);
			lastUi = 0;
		}
		saveScore (1);

		Ad.ShowInterstitial();
	}




	/// <summary>
	/// Every 5 seconds moves parkingArea[1] to the next spawn marker, restarting itself until all
	/// markers have been visited.
	/// </summary>
	public IEnumerator checkPostion(){
		
		yield return new WaitForSeconds (5.0f);

	
		if (postionNumber < _EnemyPosition.transform.childCount ) {
			parkingArea [1].transform.position = _EnemyPosition.transform.GetChild (postionNumber).transform.position;
			parkingArea [1].transform.rotation = _EnemyPosition.transform.GetChild (postionNumber).transform.rotation;
			postionNumber++;
			StartCoroutine (checkPostion ());
		}
	}

	public void Timeup(){
		if (!GameStart) {
			return;
		}
		GameStart=false;
		tempObj = new int[]{ 4 };
		lastUi = 4;
		SetActiveItem (tempObj);
		saveScore (2);

		Ad.ShowInterstitial();
	}

	public void levelFailed(){
		if (!GameStart) {
			return;
		}
		GameStart=false;
		tempObj = new int[]{ 1 };
		lastUi = 1;
		SetActiveItem (tempObj);
		saveScore (2);
		Ad.ShowInterstitial();

	}

	public void saveScore(int gameState){

		if (gameState == 1) {
			// On completion, parked cars, remaining lives and seconds all count: 2 parked, 3 lives
			// and 42.7 seconds give 2000+1500+420 = 3920; time-up and failure count parked cars
			// only.
			levelscore = (totalParked * 1000) + (life * 500) + ((int)timer.timeLeft*10);
		} else if (gameState == 2) {
			levelscore = (totalParked * 1000);
		}
		int dbScore = PlayerPrefs.GetInt ("TotalScore") + levelscore;
		Text score_txt = GameObject.Find ("score_txt").GetComponent<Text>();
		score_txt.text = "Score : " + levelscore;
		score_txt.resizeTextMaxSize = 15;
		PlayerPrefs.SetInt("TotalScore",dbScore);
		StartCoroutine (showScore ());
	}
	/// <summary>
	/// Freezes the car after 2 seconds, then restarts itself every 2 seconds, alternating the score
	/// text between time and score for as long as the scene runs.
	/// </summary>
	public IEnumerator showScore(){
		PlayerVehicle.GetComponent<Rigidbody> ().drag = 5f;
		yield return new WaitForSeconds (2f);
		PlayerVehicle.GetComponent<Rigidbody> ().isKinematic = true;

		Text score1 = GameObject.Find ("score_txt").GetComponent<Text>();

		if (showTime) {
			score1.text = "Score : " + levelscore;
		}

		if (!showTime) {
			score1.text = "Time : " + (int)timer.timeLeft;
		} 
		showTime = !showTime;
		StartCoroutine (showScore ());

	}

	/// <summary>
	/// Opens one of eight store pages chosen by RandomAd.AdNumber; any other value does nothing.
	/// </summary>
	public void AD1(){
		if (RandomAd.AdNumber == 0) {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.cityhelicoptersimulatorgame");
		} else if (RandomAd.AdNumber == 1) {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.flightflypilotsimulator&hl=en");
		} else if (RandomAd.AdNumber == 2) {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.flightflysim");
		} else if (RandomAd.AdNumber == 3) {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.flightsimulator&hl=en");
		} else if (RandomAd.AdNumber == 4) {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.forageharvestersimulator");
		} else if (RandomAd.AdNumber == 5) {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.hillClimbdirttrucker");
		} else if (RandomAd.AdNumber == 6) {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.planeparkingsimulator");
		} else if (RandomAd.AdNumber == 7) {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.trainsimulatordrive");
		} 
	}

}
