/*
 * Runs one game session. While unpaused, FixedUpdate moves the ball and the board container down
 * at theSpeed, and Update spawns boards below the lowest one, pauses on a swipe and shows
 * interstitials. Boards call addScore as they pass, and checkScore turns score into level ups that
 * speed the game and swap materials. Start restores settings from PlayerPrefs. The pause, resume
 * and reset methods toggle pauseGame and the ball's physics, and put back the start state that
 * Awake caches before anything moves.
 */
using UnityEngine;
using UnityEngine.UI;
using ChartboostSDK;
using GooglePlayGames;

public class MainInstance : MonoBehaviour {
	 
	/// <summary>
	/// Static, so it is shared by all instances and outlives a scene reload; Start and disableAds
	/// set it.
	/// </summary>
	public static bool adsDisabled = false;
	bool gotMaster;

	public Toggle graphicsToggle;

	public GameObject[] ads;
	public musicScript music;
	public Slider musicSlider;
	public GameObject chartObj;
	public int icecounter = 0;
	public int firecounter = 0;
	public GameObject removeAdsObj;
	public Transform[] boards;
	public float rate;
	public float theSpeed;
	public float startTime;
	public int score = 0;
	public Transform theBall;
	public GameObject theBallObj;
	public Text scoreText;
	public float defaultRate;
	public Vector3 theBallPosition;
	public int level = 0;
	/// <summary>
	/// Index i holds the score that reaches level i; entry 0 is never read, because checkScore
	/// compares against levelScores[level+1].
	/// </summary>
	public int[] levelScores = new int[7];
	public string[] levelStrings = new string[7];
	public string[] shaders;
	private Material lastPlankMaterial;
	public string ACHIEVEMENT_CLOUD = "YOUR_ACHIEVEMENT_ID_1";
	public string ACHIEVEMENT_INSTRUCTIONS = "YOUR_ACHIEVEMENT_ID_2";
	public string ACHIEVEMENT_BROILER = "YOUR_ACHIEVEMENT_ID_3"; //"maximum temperature"
	public string ACHIEVEMENT_LAZY = "YOUR_ACHIEVEMENT_ID_3"; //play a lot times
	public string ACHIEVEMENT_MASTER = "YOUR_ACHIEVEMENT_ID_4"; //get 16,000
	public Vector3 lastLocation; //cache last position
	public AudioSource levelsound;
	public Vector3 cforceCache;
	public AudioSource windSound;
	public AudioClip windSoundFile;
	public GameObject theCameraObj;
	public Transform theCamera;
	
	/// <summary>
	/// Only the first availableBoards prefabs in boards can be spawned; newboard adds one per level
	/// up until boards.Length, and resetGame goes back to 2.
	/// </summary>
	public int availableBoards = 2; //number of boards to use
	private Vector2 touchOne;

	public Transform realboards;
	public Vector3 realboardsStart;
	public Planks planks;
	private string currentMaterial = "Wood"; //wood to start
	/// <summary>
	/// Points earned since the last interstitial, saved under adCount.
	/// </summary>
	private int adCounter;
	public int adScoreCycle;
	public LevelUpScript theTextHolder;
	public bool pauseGame = true;
	public UIScript uiRef;
	public GameObject uiRefObj;
	public Transform bottomPiece;
	public Transform bottomPieceCache;
	public Transform bottomHit;
	public Transform topHit;

	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		// The sign-in result is ignored; unlock reports only while the user is authenticated.
		Social.localUser.Authenticate(success => { return; });
		
		lastPlankMaterial = (Material)Resources.Load("Planks_Wood");

		// Only a stored 0 turns effects off here; a missing key is saved as 1 and leaves the scene
		// as it is.
		if(PlayerPrefs.HasKey("fancy")){ //do graphics nonsense
			if(PlayerPrefs.GetInt("fancy") == 1){
				//default is fancy
			} else {
				graphicsSwitch(false);
			}
		} else { //we are fancy
			PlayerPrefs.SetInt("fancy",1);
		}

		if(!PlayerPrefs.HasKey("plays")) //plays achievement
			PlayerPrefs.SetInt("plays",0);

		if(!PlayerPrefs.HasKey("volume")){
			PlayerPrefs.SetFloat("volume",.5f);
			music.setVolume(.5f);
			musicSlider.value = .5f;
		} else {
		
			music.setVolume(PlayerPrefs.GetFloat("volume"));
			musicSlider.value = PlayerPrefs.GetFloat("volume");
		}
		if(!PlayerPrefs.HasKey("disableAds")){
			PlayerPrefs.SetInt("disableAds",0);
			
		} else {
			// A stored 1 removes the ad objects at once; any other value keeps them.
			adsDisabled = PlayerPrefs.GetInt("disableAds") == 1 ? true : false;
			if(adsDisabled)
				disableAds();
		}
		if(!adsDisabled)
			Chartboost.cacheInterstitial(CBLocation.Default); //hack
	
		if(!PlayerPrefs.HasKey("adCount")){
			PlayerPrefs.SetInt("adCount",0);
			adCounter = 0;
		} else {
			adCounter = PlayerPrefs.GetInt("adCount");
		}
	}
	public void unlock(string ach){
		if(Social.localUser.authenticated)
			Social.ReportProgress(ach, 100, success => { return; } );
	}

	void Awake(){
		// Saved before zeroing so resumeTheGamePublic can give the ball its force back; the game
		// starts with none.
		cforceCache = theBall.constantForce.force; //change outside of local scope
		theBall.constantForce.force = Vector3.zero;
		realboardsStart = realboards.transform.position;
		// Keeps the first bottom board so resetGame can restart spawning from it.
		bottomPieceCache = bottomPiece;
		defaultRate = rate;
		this.setRate();
		
		theBallPosition = theBall.position;
		GameObject dest = GameObject.Find("destroy");
		Destroy(dest); //this is our self destruct for the demo
		lastLocation = theBall.position;
		uiRefObj.SetActive(true);
	}
	
	private void setRate(){ //a slower rate means a faster game
		// theSpeed is 2 / rate: rate 1 gives 2, and after one harden (rate 0.905) it is about
		// 2.21.
		theSpeed = 1 / rate * 2;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if(pauseGame){
			// Pinning the ball to lastLocation on every physics step holds it still while paused.
			theBall.position = lastLocation; //the ball and boards move slightly after pause
		} else {
			// Ball and boards move by the same amount, so their spacing holds; at theSpeed 2 that
			// is 0.016 units per physics step.
			Vector3 moveVector = Vector3.up * 0.008F * theSpeed;
			theBall.position -= moveVector;
			realboards.position -= moveVector;
		}
	}
	//beware of horizontal positions
	//rechecks score every frame
	private void levelUpSound(){
		levelsound.Play();
	}
	private void harden(){
		// Each level up scales rate by 0.905, which raises theSpeed by about 10.5%.
		rate = rate * .905f;
		setRate();
	}
	public void disableAds(){
		adsDisabled = true;
		Destroy(chartObj);
		foreach(GameObject theObject in ads){
			// Each ad object's parent is destroyed, which takes the ad with it.
			GameObject wall = theObject.transform.parent.gameObject;
			Debug.Log("got message, sending disable");
			Destroy(wall);
		}
	}
	public void loadShaders(string name){ //we do shaders according to level
		if(name == currentMaterial)
			return;
		Material tempMaterial = (Material)Resources.Load("Planks_"+name);
		// Kept so boards spawned later in Update get the same plank material.
		lastPlankMaterial = tempMaterial;
		GameObject[] boards = GameObject.FindGameObjectsWithTag("Board");
		foreach(GameObject board in boards){
			board.renderer.material = tempMaterial; //this is why we stored the last planks
		}
		tempMaterial = (Material)Resources.Load("Side_"+name);
		GameObject[] walls = GameObject.FindGameObjectsWithTag("Wall");
		foreach(GameObject board in walls){
			board.renderer.material = tempMaterial;
		}
		theBallObj.renderer.material = (Material)Resources.Load("Ball_"+name);
		currentMaterial = name;
	}
	public void loadRandomShader(){
		// Draws again until the name differs from the current material.
		int theReturn = UnityEngine.Random.Range(0,shaders.Length);
		if(shaders[theReturn] == currentMaterial)
			loadRandomShader();
		else
			loadShaders(shaders[theReturn]);
	}
	public int displayLevel(){
		return level+1;
	}
	public bool newboard(){
		// Returns whether availableBoards grew.
		if(availableBoards<boards.Length){
			availableBoards++;
			return true;
		}
		return false;
	}
	public void checkScore(){ //score crucial for level changes
		// At most one level per call; since Update calls this every frame, a score past several
		// thresholds climbs one level per frame, and level stops at levelScores.Length-1. For
		// example, at level 0 with levelScores[1] = 100 and score 120, materials change, the game
		// hardens and level becomes 1.
		if(level<levelScores.Length && level!=levelScores.Length-1 && score>=levelScores[level+1]){
			loadRandomShader();
			harden();
			level++;
			levelUpSound();
			if(newboard()){ //true if new board added
				// displayLevel adds one, so level 1 is shown as "Level 2!" with levelStrings[1].
				theTextHolder.notify("Level "+displayLevel()+"!",levelStrings[level]);
			} else {
				theTextHolder.notify("Level "+displayLevel()+"!",levelStrings[level]);
			}
		}
	}
	public void setScore(int Rscore){
		this.score = Rscore;
		scoreText.text = Rscore.ToString();
	}

	//prefs setters and getters of adCounter

	public void adCounterSetPrefs(){
		PlayerPrefs.SetInt("adCount",adCounter);
	}
	public void graphicsSwitch(bool fancy){
		graphicsToggle.isOn = fancy;
		// Particle systems show only in fancy mode, and Fire and Ice objects only in plain mode;
		// FindGameObjectsWithTag finds only active objects, so inactive ones keep their state.
		GameObject[] theParticles = GameObject.FindGameObjectsWithTag("Particle");
		for(int i = 0; i<theParticles.Length;i++)
			theParticles[i].particleSystem.renderer.enabled = fancy;
		
		theParticles = GameObject.FindGameObjectsWithTag("Fire");
		for(int i = 0; i<theParticles.Length;i++)
			theParticles[i].renderer.enabled = !fancy;
		
		theParticles = GameObject.FindGameObjectsWithTag("Ice");
		for(int i = 0; i<theParticles.Length;i++)
			theParticles[i].renderer.enabled = !fancy;
	}
	public void particles(){
		// The toggle's current state is applied and saved as fancy 1 or 0.
		if(graphicsToggle.isOn){
			graphicsSwitch(true);
			PlayerPrefs.SetInt("fancy",1);
		} else {
			graphicsSwitch(false);
			PlayerPrefs.SetInt("fancy",0);
		}
	}
	void Update () {
		if(!pauseGame){
			// Once the count passes adScoreCycle, an interstitial shows unless ads are off, and
			// the count restarts at 0 either way.
			if(adCounter>adScoreCycle){
				Debug.Log("disp and reset");
				if(!adsDisabled)
					Chartboost.showInterstitial(CBLocation.Default);
				adCounter = 0;
			}		
			foreach(Touch touch in Input.touches){
				if(touch.phase == TouchPhase.Began){
					// A touch's start is remembered; when it ends after moving more than 50 pixels
					// vertically, the game pauses.
					touchOne = touch.position;
				} else if(touch.phase == TouchPhase.Ended){
					if(Mathf.Abs(touch.position.y-touchOne.y)>50f){ //arbitrary restriction to avoid pause
						uiRef.pause();    							// when using the controls
						pauseTheGamePublic();
					}
				} else if(touch.phase == TouchPhase.Canceled){
					touchOne = new Vector2(0,0);
				}
			}
			checkScore();
		
			
			
			// A board is spawned when the lowest one is less than 7.6 units below the camera or
			// less than 3 below the ball. At most one spawns per frame, 2 units under the last,
			// and bottomPiece then points to it.
			if(theCamera.transform.position.y-7.6f<bottomPiece.position.y || theBall.transform.position.y-3f<bottomPiece.position.y){
				//strip rotation information from the boards, pick a random rotation
				
				Quaternion newRotation = Quaternion.AngleAxis(-270f,Vector3.forward)*
				Quaternion.AngleAxis(90f,Vector3.up);

				// Integer Random.Range excludes its upper bound, so boardToUse is below
				// availableBoards and rotnumber is 0 to 3; the default case handles 0.
				int boardToUse = UnityEngine.Random.Range(0,availableBoards);
				int rotnumber = UnityEngine.Random.Range(0,4);

				switch(rotnumber){
				case 1:
					newRotation = newRotation * Quaternion.AngleAxis(0f, Vector3.forward);
					break;
				case 2:
					newRotation = newRotation * Quaternion.AngleAxis(90f, Vector3.forward);
					break;
				case 3:
					newRotation = newRotation * Quaternion.AngleAxis(180f, Vector3.forward);
					break;
				default:
					newRotation = newRotation * Quaternion.AngleAxis(270f, Vector3.forward);
					break;
				}
				float gap = 2f;


				bottomPiece = (Transform)Instantiate(boards[boardToUse],new Vector3(0,bottomPiece.position.y-gap,0),newRotation);
				bottomPiece.renderer.material = lastPlankMaterial;//standard planks after first levelup
				
			}
		}
	}
	public void pauseTheGamePublic(){
		// Captured here because FixedUpdate pins the ball to lastLocation once pauseGame is true.
		lastLocation = theBall.position;
		pauseGame = true;
		Rigidbody theRigid = theBallObj.GetComponent<Rigidbody>();
		theRigid.Sleep();
		theRigid.freezeRotation = true;
		AudioSource ballsource = theBallObj.GetComponent<AudioSource>();
		ballsource.volume = 0;
		theBall.constantForce.force = Vector3.zero;
		// Saved on every pause so the ad count survives quitting.
		adCounterSetPrefs();
	}
	public void resumeTheGamePublic(bool pause){
		pauseGame = false;
		Rigidbody theRigid = theBallObj.GetComponent<Rigidbody>();
		theRigid.WakeUp();
		theRigid.freezeRotation = false;
		// A true argument resumes from the pause menu; false starts a new run, plays the camera
		// animation and counts a play, and more than 50 plays unlocks the achievement.
		if(!pause){ //we don't want any update on pause
			theCameraObj.GetComponent<Animation> ().CrossFade("toreal",1.0f);
			PlayerPrefs.SetInt("plays",PlayerPrefs.GetInt("plays")+1);
			if(PlayerPrefs.GetInt("plays") > 50)
				unlock(ACHIEVEMENT_LAZY);
		}
		theBall.constantForce.force = cforceCache;
	}
	public void loseGame(){
		// Losing with no points unlocks this achievement.
		if(score == 0)
			unlock(ACHIEVEMENT_INSTRUCTIONS);
		pauseTheGamePublic();


		uiRef.submitMenu();
	}
	public void resumeAndReset(){
		// Reset runs first so the new run starts from the cached state before physics and force
		// come back.
		resetGame();
		resumeTheGamePublic(false);
	}
	public void resetGame(){ //reset to the beginning of the game
		setScore(0);
		icecounter = 0;
		firecounter = 0;
		// Every Board-tagged object is removed, and spawning then restarts from the board saved in
		// Awake.
		GameObject[] tempPlanks = GameObject.FindGameObjectsWithTag("Board");
		foreach(GameObject plank in tempPlanks){
			Destroy(plank);
		}
		bottomPiece = bottomPieceCache;
		planks.reset();
		lastLocation = theBallPosition;
		theBall.position = theBallPosition;
		rate = defaultRate;
		availableBoards = 2;
		setRate();
		level = 0;

		realboards.transform.position = realboardsStart;
	}
	void playFake(){ //called by uiscript reload
		theCameraObj.GetComponent<Animation> ().Play("tofake");
	}
	public void addScore(float surplus){ 
		float topScale = topHit.position.y;
		float bottomScale = bottomHit.position.y;
		// This is checked before this board's points are added, so the unlock comes on the first
		// board scored after reaching 16000.
		if(!gotMaster && score >= 16000){
			unlock(ACHIEVEMENT_MASTER);
			gotMaster = true;
		}

		// The board's height between bottomHit and topHit maps to 0 to 10. For example, with
		// bottom 0, top 20 and a board at 13, the result is 6.5, floored to a bonus of 6, so 16
		// points. Heights outside that span give a bonus below 0 or above 10.
		surplus = 10 * (surplus-bottomScale) / (topScale-bottomScale);
		int bonus = Mathf.FloorToInt(surplus);
		int change = 10 + bonus;
		theBallObj.GetComponent<SphereScript>().fallThrough();
		setScore(this.score+change);
		// The ad count grows with every point scored and is saved right away.
		adCounter += change;
		adCounterSetPrefs();
	}
}
