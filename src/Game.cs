/*
 * Runs one endless-driving session: Awake builds the player car, a pool of 10 road segments, a
 * pool of 30 traffic cars, skid trails and score popups, and Update then drives everything each
 * frame. Road segments are recycled from the pool as the camera passes them, and each new one is
 * dressed from two per-side biome queues that are filled a few entries ahead. The player's lateral
 * movement comes from tilt or arrow keys turned into a force, and forward speed comes from a
 * throttle force that shrinks as speed nears maxSpeed. Traffic spawns ahead of the camera after
 * every 15 to 25 units the player moves. Pause, game over, a countdown in mode 3 and tilt
 * calibration all report through GameController.i.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Game : MonoBehaviour 
{
	/// <summary>
	/// Number of pooled road segments; AddSegment can only place a segment while one of these is
	/// inactive.
	/// </summary>
	int poolSize = 10;
	int trafficPoolSize = 30;
	
	public GameObject [] playerCar;
	public GameObject [] trafficCar;

	public GameObject [] theme1Segments;
	public tk2dTextMesh fps;
	public tk2dTextMesh accTxt;
	public tk2dTextMesh speedTxt;
	public tk2dTextMesh distanceTxt;
	public tk2dTextMesh highSpeedTxt;
	public tk2dTextMesh overtakeTxt;
	public tk2dTextMesh opositeLineTxt;
	public tk2dTextMesh timeLeftValue;

	public Transform cameraTransform;

	public Color [] borderColor;
	public tk2dSprite [] borderSprite;
	int iFps = 0;
	float fpsTimer = 0;


	GameObject [] poolSegments;
	Segment [] segmentsScript;
	GameObject [] trafficPool;
	[HideInInspector] public float environmentSmoothStep = 0;
	public GameObject snowParticles;
	public GameObject dustParticles;
	float moveZ = 0;
	/// <summary>
	/// World x of the four lanes, indexed 0 to 3 by playerLine and by traffic lane choice.
	/// </summary>
	float[] lineX = new float[] {-4.5f, -1.5f, 1.5f, 4.5f};

	int startingSegments = 4;
	public float segmentLength = 30;

	[HideInInspector] public float playerSpeed = 0.2f;
	float maxSpeed = 40;

	GameObject player;
	Rigidbody playerRB;

	[HideInInspector] public bool throttle;
	bool brake;

	[HideInInspector] public float distanceTraveledUI = 0;
	[HideInInspector] public float highSpeedUI = 0;
	[HideInInspector] public float opositLine = 0;
	float distanceTraveled = 0;
	float nexTrafficDistance = 0;
	float distanceBuffer = 0;
	[HideInInspector] public int playerLine = 2;
	PlayerCarLow carScript;

	float PI2;

	/// <summary>
	/// Per-side biome queues indexed by segment number, so leftBiome[n] and rightBiome[n] dress the
	/// n-th segment ever placed. Each starts with one MEADOW entry added in Awake.
	/// </summary>
	List<Biome> leftBiome = new List<Biome>();
	List<Biome> rightBiome = new List<Biome>();
	
	bool soundsOn = true;
	float cameraOffset;

	int meadowLen = 3;
	int hillLen = 4;

	System.Random random = new System.Random();
	int segmentsGenerated = 0;
	float lastPlayerZ = 0;

	[HideInInspector] public int iOvertakes = 0;

	public float fHighSpeed;


	public GameObject skidPrefab;
	public Transform UICameraT;
	[HideInInspector] public BreakingSkid[] skids;

	public GameObject scoreFadePrefab;
	[HideInInspector] public GameObject [] scoreFade;

	public GameObject settings;
	public tk2dAlphaControl darkBG;
	public GameObject btnThrottle;
	public tk2dAlphaControl bottomBanner;
	public tk2dAlphaControl btnMenu;
	public tk2dAlphaControl btnRestart;
	public tk2dAlphaControl btnQuit;
	public tk2dAlphaControl btnCalibrate;

	public GameObject btnPause;

	/// <summary>
	/// Scale for every steering and throttle force; Start rescales it from the car's steering stat.
	/// </summary>
	float baseForce = 3000000;
	[HideInInspector] public float timeLeft;

	/// <summary>
	/// Forward speed floor: braking stops above it and an automatic forward push applies below it.
	/// </summary>
	float minimalSpeed = 10f;

	string fabricEventName;

	[HideInInspector] public AudioSource skidAudio;
	public AudioClip carHit1;
	public AudioClip carHit2;

	float gameDuration;

	void Awake()
	{
		skidAudio = GetComponent<AudioSource>();
		skidAudio.volume = 0;



		// borderColor is indexed by gameLocation, so it needs at least as many entries as there
		// are locations.
		borderSprite[0].color = borderColor[GameController.i.gameLocation];
		borderSprite[1].color = borderColor[GameController.i.gameLocation];

		if(GameController.i.gameLocation == 2)
		{
			dustParticles.SetActive(true);
		}
		
		if(GameController.i.gameLocation == 3)
		{
			snowParticles.SetActive(true);
		}

		leftBiome.Add(Biome.MEADOW);
		rightBiome.Add(Biome.MEADOW);

		Application.targetFrameRate = 60;
		PI2 = Mathf.PI / 2;
		RenderSettings.fog = false;
		moveZ = 0;

		player = Instantiate(playerCar[GameController.i.carSelected], new Vector3(0, 0, -10), Quaternion.identity) as GameObject;
		player.transform.parent = transform;
		carScript = player.GetComponent<PlayerCarLow>();
		carScript.game = this;
		playerRB = player.GetComponent<Rigidbody>();
		playerRB.drag = 0;
		playerSpeed = 0.2f;
		// Top speed grows with the car's acceleration stat, e.g. acceleration 10 gives maxSpeed
		// 50.
		maxSpeed = 40 + carScript.acceleration;


		//segments
		poolSegments = new GameObject[poolSize];
		segmentsScript = new Segment[poolSize];

		for(int i = 0; i < poolSize; i++)
		{
			poolSegments[i] = Instantiate(theme1Segments[GameController.i.gameLocation], Vector3.forward * segmentLength * i, Quaternion.identity) as GameObject;
			poolSegments[i].transform.parent = transform;
			segmentsScript[i] = poolSegments[i].GetComponent<Segment>();
			segmentsScript[i].game = this;
			// Placeholder biomes; AddSegment sets the real ones each time a segment is placed.
			segmentsScript[i].SetBiome(Biome.HILL, Biome.HILL_TO_MEADOW);
			poolSegments[i].SetActive(false);
		}
		
		// Places segments 0 to 3 so the road exists before the first frame, leaving
		// segmentsGenerated at 4.
		for(int i = 0; i < startingSegments; i++)
		{
			AddSegment();
		}

		//traffic
		trafficPool = new GameObject[trafficPoolSize];
		for(int i = 0; i < trafficPoolSize; i++)
		{	
			trafficPool[i] = Instantiate(trafficCar[UnityEngine.Random.Range(0, trafficCar.Length)], Vector3.zero, Quaternion.identity) as GameObject;
			trafficPool[i].transform.parent = transform;
			trafficPool[i].GetComponent<TrafficCar>().game = this;
			trafficPool[i].SetActive(false);
		}

		distanceTraveled = 0;
		// Camera z at start, used by AddTraffic so spawn positions follow distance travelled
		// rather than the camera's initial offset.
		cameraOffset = cameraTransform.position.z;
		lastPlayerZ = player.transform.position.z;

		InitSkids();



		scoreFade = new GameObject[10];
		for(int i = 0; i < scoreFade.Length; i++)
		{
			scoreFade[i] = Instantiate(scoreFadePrefab, Vector3.zero, Quaternion.identity) as GameObject;
			scoreFade[i].transform.parent = UICameraT;
		}

		darkBG.initLists();
		darkBG.setAlpha(0.8f);

		bottomBanner.initLists();
		bottomBanner.setAlpha(0);

		
		btnMenu.initLists();
		btnMenu.gameObject.SetActive(false);
		btnRestart.initLists();
		btnRestart.gameObject.SetActive(false);
		btnQuit.initLists();
		btnQuit.gameObject.SetActive(false);
		btnCalibrate.initLists();
		btnCalibrate.gameObject.SetActive(false);

		if(GameController.i.gameMode == 3)
		{
			timeLeft = 61;
			opositLine = 0;
		}

		GameController.i.PlayMusic(GameController.i.gameLocation + 1);
		
		// Engine sound tier by car index: 0 to 3 use tier 1, 4 to 6 tier 2, and any higher index
		// tier 3.
		if(GameController.i.carSelected <= 3)
		{
			fabricEventName = "Level_Tier1_Engine";
		}
		else if(GameController.i.carSelected <= 6)
		{
			fabricEventName = "Level_Tier2_Engine";
		}
		else
		{
			fabricEventName = "Level_Tier3_Engine";
		}
		Fabric.EventManager.Instance.PostEvent(fabricEventName);
		Fabric.EventManager.Instance.SetParameter(fabricEventName, "RPM", 700, null);

		playerLine = 2;
		player.transform.position = new Vector3(lineX[playerLine], player.transform.position.y, player.transform.position.z);
	}

	void Start()
	{
		// Steering stat raises all forces linearly, e.g. steering 15 gives 3000000 * 1.5 =
		// 4500000.
		baseForce = 3000000 * (1f + (carScript.steering/30f));
	}


	void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus)
			PauseGame();
    }
	
	void InitSkids()
	{
		skids = new BreakingSkid[4];

		for(int i = 0; i < skids.Length; i++)
		{
			GameObject g = Instantiate(skidPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			skids[i] = g.GetComponent<BreakingSkid>();
		}
	}

	/// <summary>
	/// Returns the first of the four skids whose trail is not active, or null when all four are in
	/// use, so callers must handle null.
	/// </summary>
	public BreakingSkid GetInactiveSkid()
	{
		for(int i = 0; i < skids.Length; i++)
		{
			if(!skids[i].activeTrail)
			{
				return skids[i];
			}
		}
		return null;
	}

	void Update() 
	{
		// Reposts the engine event when sound has just been turned back on, since the event is not
		// posted while sound is off.
		if (!soundsOn && GameController.i.sounds)
		{
			Fabric.EventManager.Instance.PostEvent(fabricEventName);
			Fabric.EventManager.Instance.SetParameter(fabricEventName, "RPM", 700, null);
		}
		// Maps forward speed onto 700 to 6000 RPM, e.g. velocity z at half of maxSpeed gives 700 +
		// 2650 = 3350.
		Fabric.EventManager.Instance.SetParameter(fabricEventName, "RPM", 700 + 5300 *(playerRB.velocity.z / maxSpeed), null);
		soundsOn = GameController.i.sounds;

		// While paused this returns before anything else runs, so the timer, traffic, input and
		// the mode 3 countdown all stop. The backdrop is faded in only once because of the
		// activeInHierarchy check.
		if(GameController.i.gamePaused)
		{
			if(!darkBG.gameObject.activeInHierarchy)
			{
				darkBG.gameObject.SetActive(true);
				StartCoroutine(darkBG.Fade(0, 0.8f, 0.3f));
			}
			return;
		}
		
		else
		{
			// On resume the backdrop and pause buttons are hidden, unless the car reports game
			// over.
			if(darkBG.gameObject.activeInHierarchy && !carScript.gameOver)
			{
				darkBG.gameObject.SetActive(false);
				btnQuit.gameObject.SetActive(false);
		 		btnCalibrate.gameObject.SetActive(false);
			}
		}

		gameDuration += Time.deltaTime;
		
		//moveZ
		cameraTransform.position = new Vector3(cameraTransform.position.x, cameraTransform.position.y, player.transform.position.z - 10);
		// Player z movement this frame; UpdateTraffic adds it up to space spawns.
		environmentSmoothStep = player.transform.position.z - lastPlayerZ;
		moveZ -= environmentSmoothStep;
		distanceTraveled = cameraTransform.position.z;
		// One segment per frame at most: with segmentLength 30, camera z reaching 30 gives 1 > 4 -
		// 4, so a fifth segment is placed. If no pooled segment is free, segmentsGenerated stays
		// the same and the test passes again next frame.
		if(segmentsGenerated - startingSegments < (int)(distanceTraveled/segmentLength))
		{
			AddSegment();
		}

		UpdateTraffic();
		
		UpdateInput();
		UpdatePlayerPos();
		UpdateFPS();

		if(Input.GetKeyDown(KeyCode.Escape) && !carScript.gameOver)
		{
			PauseGame();
		}
		// Stored last so next frame's environmentSmoothStep measures the full movement since this
		// frame.
		lastPlayerZ = player.transform.position.z;

		// Timed mode: timeLeft starts at 61, so the display rounds to 60 at first. The gameOver
		// flag makes GameOver run only once when the timer reaches zero.
		if(GameController.i.gameMode == 3)
		{
			if(timeLeft > 0)
			{
				timeLeft -= Time.deltaTime;
			}
			
			if(timeLeft <= 0)
			{
				timeLeft = 0;
				if(!gameOver)
				{
					GameOver();
				}
			}
			timeLeftValue.text = string.Empty + Mathf.RoundToInt(timeLeft);
		} 
	}

	void UpdatePlayerPos()
	{
	}

	public void ModeGarage()
	{
		GameController.i.StartGarage();
	}

	public void RestartGame()
	{
		GameController.i.StartGame();
	}

	void FixedUpdate()
	{
		// Removes 10% of sideways velocity every physics step, so lateral drift dies out once no
		// steering force is applied.
		playerRB.velocity = new Vector3(playerRB.velocity.x * 0.9f, playerRB.velocity.y, playerRB.velocity.z);
	}

	void LateUpdate()
	{

	}

	void UpdateFPS()
	{
		fpsTimer += Time.deltaTime;
		iFps++;
		// Counts frames over each half second and doubles the count, e.g. 29 frames shows "FPS
		// 58".
		if(fpsTimer > 0.5f)
		{
			fps.text = "FPS " + iFps * 2;
			iFps = 0;
			fpsTimer = 0;
		}
	}

	/// <summary>
	/// Takes the first inactive pooled segment, places it at segmentsGenerated * segmentLength and
	/// applies both sides' queued biomes for that index. GenerateBiomeIfNeeded runs first so those
	/// queue entries exist.
	/// </summary>
	void AddSegment()
	{
		for(int i = 0; i < poolSize; i++)
		{
			if(!poolSegments[i].activeInHierarchy)
			{
				GenerateBiomeIfNeeded();
				poolSegments[i].transform.position = Vector3.forward * (segmentsGenerated * segmentLength);
				poolSegments[i].SetActive(true);
				
				segmentsScript[i].SetBiome(leftBiome[segmentsGenerated], rightBiome[segmentsGenerated]);
				moveZ += segmentLength;
				segmentsGenerated++;
				return;
			}
		}
	}

	/// <summary>
	/// Either inserts a river crossing on both sides, with a chance of 1 in 5 (1 in 3 at location
	/// 1), or tops up each side's queue once it holds no more than segmentsGenerated + 1 entries.
	/// The river branch needs equal queue lengths and a last left entry that is not RIVER, so two
	/// such inserts never follow each other directly.
	/// </summary>
	void GenerateBiomeIfNeeded()
	{
		int r = 5;
		if(GameController.i.gameLocation == 1)
		{
			r = 3;
		}
		if(leftBiome.Count == rightBiome.Count && UnityEngine.Random.Range(0, r) == 0 && leftBiome[leftBiome.Count - 1] != Biome.RIVER)
		{
			// At locations 0 and 2 a side ending on HILL first gets a HILL_TO_MEADOW piece, so the
			// river always follows flat ground.
			if(GameController.i.gameLocation == 0 || GameController.i.gameLocation == 2)
			{
				if(leftBiome[leftBiome.Count - 1] == Biome.HILL)
				{
					leftBiome.Add(Biome.HILL_TO_MEADOW);
				}
				// The right side's own last entry decides its transition piece.
				if(rightBiome[rightBiome.Count - 1] == Biome.HILL)
				{
					rightBiome.Add(Biome.HILL_TO_MEADOW);
				}
				leftBiome.Add(Biome.RIVER);
				rightBiome.Add(Biome.RIVER);
			}
			else if(GameController.i.gameLocation == 1 || GameController.i.gameLocation == 3)
			{
				leftBiome.Add(Biome.RIVER);
				rightBiome.Add(Biome.RIVER);
			}
		}
		else
		{
			if(leftBiome.Count <= segmentsGenerated + 1)
			{
				leftBiome.AddRange(GetNewBiomeList(leftBiome[leftBiome.Count - 1]));
			}
			
			if(rightBiome.Count <= segmentsGenerated + 1)
			{
				rightBiome.AddRange(GetNewBiomeList(rightBiome[rightBiome.Count - 1]));
			}
		}
	}
	
	/// <summary>
	/// Builds the next run for one side from a random biome, with a transition piece first when
	/// needed: HILL_TO_MEADOW when leaving HILL, MEADOW_TO_HILL when entering it. Each location
	/// maps the biomes it lacks to MEADOW. For locations 0 to 3 the list always has at least one
	/// entry.
	/// </summary>
	List<Biome> GetNewBiomeList(Biome lastBiome)
	{
		List<Biome> newList = new List<Biome>();
		Biome b = GetRandomBiome();
		
		if(GameController.i.gameLocation == 0)
		{	
			if(b == Biome.MEADOW)
			{
				if(lastBiome == Biome.HILL)
				{
					newList.Add(Biome.HILL_TO_MEADOW);
				}
				// The loop bound is redrawn on every pass, so a meadow run is 3 to 5 segments
				// long; hill runs below are 4 to 7.
				for(int i = 0; i < (meadowLen + UnityEngine.Random.Range(0, meadowLen)); i++)
				{
					newList.Add(b);
				}
			}
			else if(b == Biome.HILL)
			{
				if(lastBiome != Biome.HILL)
				{
					newList.Add(Biome.MEADOW_TO_HILL);
				}
				
				for(int i = 0; i < (hillLen + UnityEngine.Random.Range(0, hillLen)); i++)
				{
					newList.Add(b);
				}
			}
			else if(b == Biome.HOUSE)
			{
				if(lastBiome == Biome.HILL)
				{
					newList.Add(Biome.HILL_TO_MEADOW);
				}
				newList.Add(b);
			}
			else if(b == Biome.CROSSING)
			{
				if(lastBiome == Biome.HILL)
				{
					newList.Add(Biome.HILL_TO_MEADOW);
				}
				newList.Add(b);
			}
			else if(b == Biome.RIVER)
			{
				if(lastBiome == Biome.HILL)
				{
					newList.Add(Biome.HILL_TO_MEADOW);
				}
				newList.Add(b);
			}
		}
		else if(GameController.i.gameLocation == 1)
		{
			if(b == Biome.HILL || b == Biome.HOUSE)
			{
				b = Biome.MEADOW;
			}

			if(b == Biome.MEADOW)
			{
				for(int i = 0; i < (meadowLen + UnityEngine.Random.Range(0, meadowLen)); i++)
				{
					newList.Add(b);
				}
			}
			else if(b == Biome.CROSSING)
			{
				newList.Add(b);
			}
			else if(b == Biome.RIVER)
			{
				
				newList.Add(b);
			}
		}
		else if(GameController.i.gameLocation == 2)
		{
			if(b == Biome.HOUSE || b == Biome.CROSSING)
			{
				b = Biome.MEADOW;
			}
			
			if(b == Biome.MEADOW)
			{
				if(lastBiome == Biome.HILL)
				{
					newList.Add(Biome.HILL_TO_MEADOW);
				}
				
				for(int i = 0; i < meadowLen + UnityEngine.Random.Range(0, meadowLen); i++)
				{
					newList.Add(b);
				}
			}
			else if(b == Biome.HILL)
			{
				if(lastBiome != Biome.HILL)
				{
					newList.Add(Biome.MEADOW_TO_HILL);
				}

				for(int i = 0; i < (hillLen + UnityEngine.Random.Range(0, hillLen)); i++)
				{
					newList.Add(b);
				}
			}
			else if(b == Biome.HOUSE)
			{
				if(lastBiome == Biome.HILL)
				{
					newList.Add(Biome.HILL_TO_MEADOW);
				}
				newList.Add(b);
			}
			else if(b == Biome.RIVER)
			{
				if(lastBiome == Biome.HILL)
				{
					newList.Add(Biome.HILL_TO_MEADOW);
				}
				newList.Add(b);
			}
		}

		else if(GameController.i.gameLocation == 3)
		{
			if(b == Biome.HOUSE || b == Biome.CROSSING)
			{
				b = Biome.MEADOW;
			}
			
			if(b == Biome.MEADOW)
			{
				if(lastBiome == Biome.HILL)
				{
					newList.Add(Biome.HILL_TO_MEADOW);
				}

				for(int i = 0; i < (meadowLen + UnityEngine.Random.Range(0, meadowLen)); i++)
				{
					newList.Add(b);
				}
			}
			else if(b == Biome.HILL)
			{
				if(lastBiome != Biome.HILL)
				{
					newList.Add(Biome.MEADOW_TO_HILL);

				}

				for(int i = 0; i < (hillLen + UnityEngine.Random.Range(0, hillLen)); i++)
				{
					newList.Add(b);
				}
			}
			else if(b == Biome.RIVER)
			{
				if(lastBiome == Biome.HILL)
				{
					newList.Add(Biome.HILL_TO_MEADOW);
				}
				newList.Add(b);
			}
		}
		return newList;
	}
	
	Biome GetRandomBiome()
	{
		// Only these four can be drawn; RIVER entries come from GenerateBiomeIfNeeded.
		Biome[] b = new Biome[] {Biome.HILL, Biome.MEADOW, Biome.HOUSE, Biome.CROSSING};
		return b[UnityEngine.Random.Range(0, b.Length)];
	}

	void UpdateInput() 
	{
		// Once the timed mode runs out, all input and HUD updates stop.
		if(GameController.i.gameMode == 3 && timeLeft <= 0)
			return;

		accTxt.text = "ACC: "+Input.acceleration.x;
		
		if(carScript.gameOver)
			return;

		// With accelerometer control (acc == 1) the throttle switches on by itself after 3 seconds
		// of play, unless braking.
		if(GameController.i.acc == 1 && !brake && gameDuration > 3) {
			throttle = true;
		}
			
		if(GameController.i.acc == 1 && btnThrottle.activeInHierarchy)
		{
			btnThrottle.SetActive(false);
		}
		else if(GameController.i.acc == 0 && !btnThrottle.activeInHierarchy)
		{
			btnThrottle.SetActive(true);
		}

		// Sideways force is tilt times baseForce, scaled down at low speed by GetSteerCoef.
		playerRB.AddForce(GetAcc() * baseForce * Time.deltaTime * GetSteerCoef(), 0, 0);

		if(throttle) {
			// Force is proportional to the gap to maxSpeed and falls to zero at top speed. For
			// example, a gap of 20 with baseForce 3000000 at 60 fps gives 20 * 30000 / 60 = 10000.
			float f = ((maxSpeed - playerRB.velocity.z) * baseForce * 0.01f * Time.deltaTime);
			playerRB.AddForce(Vector3.forward * f);
		}
		if(playerRB.velocity.z > minimalSpeed && brake) {
			if(playerRB.velocity.z > minimalSpeed)
			{
				playerRB.AddForce(Vector3.back * (1000000 + carScript.braking * 50000) * Time.deltaTime);
				if(playerRB.velocity.z < minimalSpeed)
				{
					playerRB.velocity = new Vector3(playerRB.velocity.x, playerRB.velocity.y, minimalSpeed);
				}
			}

		}
		// Below minimalSpeed the car is pushed forward even without throttle, so it keeps moving.
		if(playerRB.velocity.z < minimalSpeed)
		{

			float f = ((maxSpeed - playerRB.velocity.z) * baseForce * 0.01f * Time.deltaTime);
			playerRB.AddForce(Vector3.forward * f);
		}

		if(!brake && !throttle && playerSpeed > 0.3f) {
			playerSpeed -= (Time.deltaTime*playerSpeed*0.1f);
		}

		// These totals add raw velocity once per frame, and the HUD shows them times 2/100;
		// highSpeedUI grows only above velocity 50.
		distanceTraveledUI += playerRB.velocity.z;


		if(playerRB.velocity.z > 50)
		{
			highSpeedUI += playerRB.velocity.z;
		}

		if(GameController.i.gameMode == 2)
		{
			// x below -1 covers lanes 0 and 1, the lanes where mode 2 turns traffic around.
			if(player.transform.position.x < -1f)
			{
				Debug.Log("adding to ol " + GameController.i.gameMode);
				opositLine += playerRB.velocity.z;
			}
		}

		speedTxt.text = string.Empty + Mathf.RoundToInt(playerRB.velocity.z * 2);
		distanceTxt.text = string.Empty + Mathf.RoundToInt(distanceTraveledUI * 2 / 100);
		highSpeedTxt.text = string.Empty + Mathf.RoundToInt(highSpeedUI * 2 / 100);
		opositeLineTxt.text = string.Empty + Mathf.RoundToInt(opositLine * 2 / 100);
		overtakeTxt.text = string.Empty + iOvertakes;


		carScript.showingLeftSkid = brake;
		carScript.showingRightSkid = brake;

		// The right key raises steeringRight, as positive tilt does in GetAcc.
		if(Input.GetKey(KeyCode.RightArrow) || GetAcc() > 0.45f)
		{
			steeringRight += Time.deltaTime;
		}
		else
		{
			steeringRight = 0;
		}

		if(Input.GetKey(KeyCode.LeftArrow) || GetAcc() < -0.45f)
		{
			steeringLeft += Time.deltaTime;
		}
		else
		{
			steeringLeft = 0;
		}

		// Holding a steer input longer than 0.25 seconds turns that side's skid on, even without
		// braking.
		if(steeringLeft > 0.25f)
		{
			carScript.showingLeftSkid = true;
		}

		if(steeringRight > 0.25f)
		{
			carScript.showingRightSkid = true;
		}
	}

	float steeringLeft = 0;
	float steeringRight = 0;


	/// <summary>
	/// Full steering is reached at one third of maxSpeed, e.g. maxSpeed 50 and velocity z 10 give
	/// 0.6.
	/// </summary>
	public float GetSteerCoef()
	{
		float f = 0;
		f = (playerRB.velocity.z / maxSpeed) * 3;

		if(f > 1)
		{
			f = 1;
		}

		return f;
	}

	public float GetPlayerSpeed() {
		return Mathf.Sin(playerSpeed) * maxSpeed / 2;
	}
	
	void UpdateTraffic()
	{
		// Spawns a car once the player has moved past the drawn gap, then draws a new gap of 15 to
		// 25 units. The first gap is 0, so the first moving frame spawns a car.
		distanceBuffer += environmentSmoothStep;

		if(distanceBuffer > nexTrafficDistance)
		{
			AddTraffic();
			distanceBuffer = 0;
			nexTrafficDistance = UnityEngine.Random.Range(15f, 25f);
		}
	}

	List<int> usableTraffic;
	int lastLane;

	void AddTraffic() {
		usableTraffic = new List<int>();
		for(int i = 0; i < trafficPoolSize; i++)
		{
			if(!trafficPool[i].activeInHierarchy)
			{
				usableTraffic.Add(i);
			}
		}
		// When every traffic car is already active, none is spawned.
		if(usableTraffic.Count == 0)
		{
			return;
		}
		// Picks a random idle car and a lane different from the last one. lastLane starts at 0, so
		// the first car never uses lane 0.
		int trIndex = usableTraffic[UnityEngine.Random.Range(0, usableTraffic.Count)];
		int randomLane = UnityEngine.Random.Range(0, lineX.Length);
		while(randomLane == lastLane)
		{
			randomLane = UnityEngine.Random.Range(0, lineX.Length);
		}
		trafficPool[trIndex].SetActive(true);
		trafficPool[trIndex].GetComponent<TrafficCar>().SetDirection(randomLane);
		// Spawn z is two segment lengths ahead of where the camera started, shifted by the
		// camera's current z, e.g. 60 - (-20) + 100 = 180.
		trafficPool[trIndex].transform.position = new Vector3(lineX[randomLane], trafficPool[trIndex].transform.position.y, segmentLength * 2 - cameraOffset + distanceTraveled);
		
		if(GameController.i.gameMode == 2)
		{
			if(randomLane == 0 || randomLane == 1)
			{
				// In mode 2, cars in the two left lanes are turned 180 degrees to face the player.
				trafficPool[trIndex].transform.eulerAngles = new Vector3(0, 180, 0);
			}
		}
		lastLane = randomLane;
	}

	public void throttlePress()
	{   
		throttle = true;
	}

	public void throttlerelease()
	{
		throttle = false;
	}

	public void brakePress()
	{
		brake = true;
	}

	public void brakeRelease()
	{
		brake = false;
	}
	
	/// <summary>
	/// Adds the calibration offset to the tilt, doubles it, scales it by the steering setting and
	/// clamps to ±0.5. For example, tilt 0.1 with steering 0.5 gives 0.1 * 2 * 1.5 = 0.3.
	/// </summary>
	float GetAcc()
	{
		float acc = (Input.acceleration.x + GameController.i.accCalibarationVal) * 2 * (1 + GameController.i.steering);

		if(acc > 0.5f)
		{
			acc = 0.5f;
		}
		else if (acc < -0.5f)
		{
			acc = -0.5f;
		}

		return acc;
	}

	bool gameOver = false;
	public void GameOver()
	{
		gameOver = true;
		btnPause.SetActive(false);
		StartCoroutine(GameOverAnimation());
	}

	public ResultScreen resultScreen;

	/// <summary>
	/// Shows the result screen, fades the banner in, then the menu button 0.5 seconds later and the
	/// restart button 0.3 seconds after that. The fabricPrefab is off during the sequence and back
	/// on at the end.
	/// </summary>
	IEnumerator GameOverAnimation()
	{
		GameController.i.fabricPrefab.SetActive(false);
		resultScreen.transform.parent.gameObject.SetActive(true);
		StartCoroutine(bottomBanner.Fade(0,1,0.3f));
		yield return new WaitForSeconds(0.5f);
		btnMenu.setAlpha(0);
		btnMenu.gameObject.SetActive(true);
		StartCoroutine(btnMenu.Fade(0,1,0.3f));
		yield return new WaitForSeconds(0.3f);
		btnRestart.setAlpha(0);
		btnRestart.gameObject.SetActive(true);
		StartCoroutine(btnRestart.Fade(0,1,0.3f));
		GameController.i.fabricPrefab.SetActive(true);
	}

	/// <summary>
	/// Every overtake is counted, but a popup shows only if one of the 10 is idle.
	/// </summary>
	public void Overtake()
	{
		iOvertakes++;
		for(int i = 0; i < scoreFade.Length; i++)
		{
			if(!scoreFade[i].activeInHierarchy)
			{
				Vector2 tr = Camera.main.WorldToScreenPoint(carScript.transform.position);
				// Converts screen pixels to UI units at 100 pixels per unit around the screen
				// center, e.g. a car at (960, 540) on a 1920x1080 screen maps to (0, 0).
				scoreFade[i].transform.localPosition = new Vector3(tr.x/100f - Screen.width/200f, tr.y/100f - Screen.height/200f, 2);
				
				scoreFade[i].SetActive(true);
				break;
			}
		}
		
	}

	/// <summary>
	/// Ignored after game over. It only shows the quit and calibrate buttons and the settings; the
	/// dark backdrop comes from Update when GameController.i.gamePaused is set.
	/// </summary>
	public void PauseGame()
	{
		if(carScript.gameOver) return;
		if(gameOver)
			return;
		btnQuit.gameObject.SetActive(true);
		StartCoroutine(btnQuit.Fade(0,1,0.5f));
		
		btnCalibrate.gameObject.SetActive(true);
		StartCoroutine(btnCalibrate.Fade(0,1,0.5f));

		settings.SetActive(true);
	}

	public GameObject calibratingWindow;
	public tk2dTextMesh calibratingText;

	public void Calibrate()
	{
		StartCoroutine(Calibrating());
	}

	
	
	
	/// <summary>
	/// Blocks input and samples tilt x every 0.03 seconds for about 3 seconds. It then stores the
	/// negated mean, so GetAcc reads zero at the held angle. The loop always runs at least once, so
	/// count is never zero.
	/// </summary>
	IEnumerator Calibrating()
	{
		GameController.i.blockedInput = true;
		calibratingText.text = LocalizationManager.i.GetText("CALIBRATING");
		calibratingWindow.SetActive(true);
		float calibrationTime = 3f;
		float time = 0;
		float acc = 0;
		int count = 0;
		while(time < calibrationTime)
		{
			yield return new WaitForSeconds(0.03f);
			time+= 0.03f;
			acc+= Input.acceleration.x;
			count++;
		}
		
		GameController.i.accCalibarationVal = -acc/count;

		calibratingText.text = LocalizationManager.i.GetText("CALIBRATED");
		yield return new WaitForSeconds(2f);
		calibratingWindow.SetActive(false);
		GameController.i.blockedInput = false;
	}
}
