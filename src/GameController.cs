/*
 * Keeps the player's progress and settings in PlayerPrefs, and swaps the garage and race scene
 * objects behind a timed loading screen. On Awake it either reads the saved state or builds a
 * fresh one and writes it back at once, then starts the first garage load. Every value has its own
 * key built from its field name and index, so SaveGame, LoadGame and the per-car helpers must
 * agree on key strings and array lengths. Other scripts reach the single instance through the
 * static property i and call StartGame or StartGarage. Each of these destroys the current scene
 * object and instantiates the other once the loading animation ends.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour 
{
	public int gameMode;
	public int gameLocation;
	
	public GameObject garage;
	public GameObject game;
	public GameObject loadingCamera;
	public tk2dSprite loadingSprite;
	public tk2dTextMesh loadingTxt;
	
	[HideInInspector]
	public tk2dUIManager UIManager;

	public GameObject[] prefabCars;
	
	private GameObject garageObj;
	private GameObject gameObj;
	
	/// <summary>
	/// Set in Awake. If it is still unset when the property i is read, the property finds it in the
	/// scene instead.
	/// </summary>
	private static GameController instance;
	
	[HideInInspector]
	public int carSelected;
	
	[HideInInspector]
	public float accCalibarationVal;
	
	private Color startLoadingColor;
	
	[HideInInspector]
	public int coins;
	
	public int[] carPrice;
	public int[] upgradePrice;
	public int[] rimsPrice;
	public int[] colorPrice;
	
	[HideInInspector]
	public CarStat[] playerCars = new CarStat[10];
	[HideInInspector]
	public bool[] rimsOwned = new bool[10];
	[HideInInspector]
	public bool[] palette1Owned = new bool[8];
	[HideInInspector]
	public bool[] palette2Owned = new bool[8];
	[HideInInspector]
	public bool[] palette3Owned = new bool[8];
	[HideInInspector]
	public bool[] palette4Owned = new bool[8];
	[HideInInspector]
	public bool music = true;
	[HideInInspector]
	public bool sounds = true;
	[HideInInspector]
	public bool showSplash = true;
	
	[HideInInspector]
	public int steering;
	[HideInInspector]
	public int acc;
	
	[HideInInspector]
	public bool gamePaused;
	
	[HideInInspector]
	public int bestScoreMode0;
	[HideInInspector]
	public int bestScoreMode1;
	[HideInInspector]
	public int bestScoreMode2;
	
	/// <summary>
	/// Seconds of progress the loading loops count up to. Both the bar percentage and the sprite
	/// rotation are fractions of it.
	/// </summary>
	private float loadingTime = 2.0f;
	
	[HideInInspector]
	public int color1Selected;
	[HideInInspector]
	public int color2Selected;
	[HideInInspector]
	public int color3Selected;
	[HideInInspector]
	public int color4Selected;
	
	[HideInInspector]
	public bool blockedInput;
	
	public AudioClip[] musicClips;
	
	private AudioSource audioSource;
	public GameObject fabricPrefab;
	
	[HideInInspector]
	public Garage garageScript;
	[HideInInspector]
	public Game gameScript;
	
	void Awake()
	{
		// Assigned first so that the property i, used below, returns this object without searching
		// the scene.
		instance = this;
		
		UIManager = GetComponent<tk2dUIManager>();
		
		// Appending "" turns the returned language value into the string that init takes.
		LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage()+"");
		
		// This is the parameterless bool overload that reads PlayerPrefs, not the coroutine of the
		// same name that takes a bool.
		if(LoadGame())
		{
			LoadSettings();
			
			// The object is active only while sounds are enabled. i refers to this object here
			// because instance was set above.
			i.fabricPrefab.SetActive(i.sounds);
			
			Debug.Log("Game loaded");
		}
		else
		{
			// No SAVE FILE --> START NEW GAME
			Debug.Log("Game not loaded");
			
			coins = 0;
			
			InitPlayerCars();
			
			// Writing the fresh state at once creates the rimsOwned[0] key, so the next launch
			// takes the load path.
			SaveGame();
			
			SaveSettings();
		}
		
		
		// Passing false keeps the loading camera off for this first garage load.
		StartCoroutine(LoadGarage(false));
				
		// The coroutine yields before it reads startLoadingColor, so capturing the colour after
		// StartCoroutine still happens before the Lerp uses it.
		startLoadingColor = loadingTxt.color;
		
		audioSource = GetComponent<AudioSource>();
	}
	
	public void PlayMusic(int id)
	{
		audioSource.Stop();
		// id must be a valid index into musicClips. The clip is assigned even with music off, so
		// ResumeMusic can play it later.
		audioSource.clip = musicClips[id];
		if(music)
			audioSource.Play();
	}
	
	public void StopMusic()
	{
		audioSource.Stop();
	}
	
	public void ResumeMusic()
	{
		// Plays the current clip without checking the music flag.
		audioSource.Play();
	}
	
	private void InitPlayerCars()
	{
		playerCars = new CarStat[10];
		rimsOwned = new bool[10];
		
		for(int i = 0 ; i < playerCars.Length ; i++)
		{
			playerCars[i] = new CarStat();
			playerCars[i].colorBody = Color.white;
			playerCars[i].colorBody2 = Color.white;
			playerCars[i].colorGlass = Color.white;
			// Glass alpha is 75/256, about 0.29, so the glass is drawn mostly transparent.
			playerCars[i].colorGlass.a = 75f/256f;
			playerCars[i].colorRims = Color.white;
			
			playerCars[i].rimsSelected = 1;
			playerCars[i].palette1Selected = 0;
			playerCars[i].palette2Selected = 0;
			playerCars[i].palette3Selected = 0;
			playerCars[i].palette4Selected = 0;
			playerCars[i].owned = false;
		
			// Upgrade levels start from the defaults on the matching prefab's PlayerCar component.
			playerCars[i].upgradeSpeed = prefabCars[i].GetComponent<PlayerCar>().defaultSpeed;
			playerCars[i].upgradeHandling = prefabCars[i].GetComponent<PlayerCar>().defaultHandling;
			playerCars[i].upgradeBraking = prefabCars[i].GetComponent<PlayerCar>().defaultBraking;
		}
		
		for(int i = 0 ; i < rimsOwned.Length ; i++)
		{
			rimsOwned[i] = false;
		}
		
		for(int i = 0 ; i < palette1Owned.Length ; i++)
		{
			palette1Owned[i] = false;
		}
		for(int i = 0 ; i < palette2Owned.Length ; i++)
		{
			palette2Owned[i] = false;
		}
		for(int i = 0 ; i < palette3Owned.Length ; i++)
		{
			palette3Owned[i] = false;
		}
		for(int i = 0 ; i < palette4Owned.Length ; i++)
		{
			palette4Owned[i] = false;
		}
		
		// First car and first rims free and owned
		playerCars[0].owned = true;
		// Besides granting the rims, this entry is what SaveGame writes under the key that
		// LoadGame checks to decide whether a save exists.
		rimsOwned[0] = true;
		
		// First colors free and owned
		palette1Owned[0] = true;
		palette2Owned[0] = true;
		palette3Owned[0] = true;
		palette4Owned[0] = true;
	}
	
	//---------------------------------------------------
	// Save/Load
	//---------------------------------------------------
	
	private static void SaveSetBool(string key, bool val)
	{
		// PlayerPrefs has no bool type, so the value is stored as 1 or 0.
		if(val == true)
			PlayerPrefs.SetInt(key, 1);
		else
			PlayerPrefs.SetInt(key, 0);
	}
	
	private static bool SaveGetBool(string key)
	{
		// Only a stored 1 reads as true. A missing key returns the default 0 and reads as false.
		if(PlayerPrefs.GetInt(key, 0) == 1)
			return true;
		else
			return false;
	}
	
	private void SaveCar(int id)
	{
		Debug.Log("SAVING CAR "+id);
		
		// Keys take the form "playerCars[3].colorBody", and SaveColor appends .r, .g, .b and .a to
		// them.
		SaveColor("playerCars["+id+"].colorBody", playerCars[id].colorBody);
		SaveColor("playerCars["+id+"].colorBody2", playerCars[id].colorBody2);
		SaveColor("playerCars["+id+"].colorGlass", playerCars[id].colorGlass);
		SaveColor("playerCars["+id+"].colorRims", playerCars[id].colorRims);
		
		PlayerPrefs.SetInt("playerCars["+id+"].rimsSelected", playerCars[id].rimsSelected);
		PlayerPrefs.SetInt("playerCars["+id+"].palette1Selected", playerCars[id].palette1Selected);
		PlayerPrefs.SetInt("playerCars["+id+"].palette2Selected", playerCars[id].palette2Selected);
		PlayerPrefs.SetInt("playerCars["+id+"].palette3Selected", playerCars[id].palette3Selected);
		PlayerPrefs.SetInt("playerCars["+id+"].palette4Selected", playerCars[id].palette4Selected);
		
		SaveSetBool("playerCars["+id+"].owned", playerCars[id].owned);
		
		PlayerPrefs.SetInt("playerCars["+id+"].upgradeSpeed", playerCars[id].upgradeSpeed);
		PlayerPrefs.SetInt("playerCars["+id+"].upgradeHandling", playerCars[id].upgradeHandling);
		PlayerPrefs.SetInt("playerCars["+id+"].upgradeBraking", playerCars[id].upgradeBraking);
	}

	private void LoadCar(int id)
	{
		// Replaces the slot with a new CarStat. Keys that are missing read back as 0, and colours
		// as (0,0,0,0).
		playerCars[id] = new CarStat();
		playerCars[id].colorBody = LoadColor("playerCars["+id+"].colorBody");
		playerCars[id].colorBody2 = LoadColor("playerCars["+id+"].colorBody2");
		playerCars[id].colorGlass = LoadColor("playerCars["+id+"].colorGlass");
		playerCars[id].colorRims = LoadColor("playerCars["+id+"].colorRims");
		
		playerCars[id].rimsSelected = PlayerPrefs.GetInt("playerCars["+id+"].rimsSelected");
		playerCars[id].palette1Selected = PlayerPrefs.GetInt("playerCars["+id+"].palette1Selected");
		playerCars[id].palette2Selected = PlayerPrefs.GetInt("playerCars["+id+"].palette2Selected");
		playerCars[id].palette3Selected = PlayerPrefs.GetInt("playerCars["+id+"].palette3Selected");
		playerCars[id].palette4Selected = PlayerPrefs.GetInt("playerCars["+id+"].palette4Selected");
		
		playerCars[id].owned = SaveGetBool("playerCars["+id+"].owned");
		
		playerCars[id].upgradeSpeed = PlayerPrefs.GetInt("playerCars["+id+"].upgradeSpeed");
		playerCars[id].upgradeHandling = PlayerPrefs.GetInt("playerCars["+id+"].upgradeHandling");
		playerCars[id].upgradeBraking = PlayerPrefs.GetInt("playerCars["+id+"].upgradeBraking");
	}
	
	private bool LoadGame()
	{
		playerCars = new CarStat[10];
		
		// SaveSetBool only ever writes 0 or 1, so -1 comes back only when the key was never
		// written. In that case nothing else is read and Awake starts a new game.
		if(PlayerPrefs.GetInt("rimsOwned[0]", -1) == -1)
		{
			return false;
		}
		
		for(int i = 0 ; i < playerCars.Length ; i++)
		{
			LoadCar(i);
		}
		
		for(int i = 0 ; i < rimsOwned.Length ; i++)
			rimsOwned[i] = SaveGetBool("rimsOwned["+i+"]");
		for(int i = 0 ; i < palette1Owned.Length ; i++)
			palette1Owned[i] = SaveGetBool("palette1Owned["+i+"]");
		for(int i = 0 ; i < palette2Owned.Length ; i++)
			palette2Owned[i] = SaveGetBool("palette2Owned["+i+"]");
		for(int i = 0 ; i < palette3Owned.Length ; i++)
			palette3Owned[i] = SaveGetBool("palette3Owned["+i+"]");
		for(int i = 0 ; i < palette4Owned.Length ; i++)
			palette4Owned[i] = SaveGetBool("palette4Owned["+i+"]");
		
		// A missing key reads as 0.
		coins = PlayerPrefs.GetInt("coins");
		
		bestScoreMode0 = PlayerPrefs.GetInt("bestScoreMode0");
		bestScoreMode1 = PlayerPrefs.GetInt("bestScoreMode1");
		bestScoreMode2 = PlayerPrefs.GetInt("bestScoreMode2");
		
		color1Selected = PlayerPrefs.GetInt("color1Selected");
		color2Selected = PlayerPrefs.GetInt("color2Selected");
		color3Selected = PlayerPrefs.GetInt("color3Selected");
		color4Selected = PlayerPrefs.GetInt("color4Selected");
		
		return true;
	}
	
	/// <summary>
	/// Writes back every key that LoadGame reads. Audio and control settings are written separately
	/// by SaveSettings.
	/// </summary>
	public void SaveGame()
	{		
		for(int i = 0 ; i < playerCars.Length ; i++)
		{
			SaveCar(i);
		}
		
		for(int i = 0 ; i < rimsOwned.Length ; i++)
			SaveSetBool("rimsOwned["+i+"]", rimsOwned[i]);
		for(int i = 0 ; i < palette1Owned.Length ; i++)
			SaveSetBool("palette1Owned["+i+"]", palette1Owned[i]);
		for(int i = 0 ; i < palette2Owned.Length ; i++)
			SaveSetBool("palette2Owned["+i+"]", palette2Owned[i]);
		for(int i = 0 ; i < palette3Owned.Length ; i++)
			SaveSetBool("palette3Owned["+i+"]", palette3Owned[i]);
		for(int i = 0 ; i < palette4Owned.Length ; i++)
			SaveSetBool("palette4Owned["+i+"]", palette4Owned[i]);
		
		PlayerPrefs.SetInt("coins", coins);
		
		PlayerPrefs.SetInt("bestScoreMode0", bestScoreMode0);
		PlayerPrefs.SetInt("bestScoreMode1", bestScoreMode1);
		PlayerPrefs.SetInt("bestScoreMode2", bestScoreMode2);
		
		PlayerPrefs.SetInt("color1Selected", color1Selected);
		PlayerPrefs.SetInt("color2Selected", color2Selected);
		PlayerPrefs.SetInt("color3Selected", color3Selected);
		PlayerPrefs.SetInt("color4Selected", color4Selected);
	}
	
	public void SaveSettings()
	{
		SaveSetBool("music", music);
		SaveSetBool("sounds", sounds);
		
		PlayerPrefs.SetInt("steering", steering);
		PlayerPrefs.SetInt("acc", acc);
	}
	
	/// <summary>
	/// Called from Awake only after LoadGame has found a save. A missing key gives false for the
	/// flags and 0 for the ints.
	/// </summary>
	public void LoadSettings()
	{
		music = SaveGetBool("music");
		sounds = SaveGetBool("sounds");
		
		steering = PlayerPrefs.GetInt("steering");
		acc = PlayerPrefs.GetInt("acc");
	}
	
	/// <summary>
	/// Each channel defaults to 0, so a colour that was never saved loads as fully transparent
	/// black.
	/// </summary>
	private Color LoadColor(string key)
	{
	    Color value = new Color
	    {
	        r = PlayerPrefs.GetFloat(key + ".r", 0f),
	        g = PlayerPrefs.GetFloat(key + ".g", 0f),
	        b = PlayerPrefs.GetFloat(key + ".b", 0f),
	        a = PlayerPrefs.GetFloat(key + ".a", 0f)
	    };

	    return value;
	}
	
	private void SaveColor(string key, Color value)
	{
	    PlayerPrefs.SetFloat(key + ".r", value.r);
	    PlayerPrefs.SetFloat(key + ".g", value.g);
	    PlayerPrefs.SetFloat(key + ".b", value.b);
	    PlayerPrefs.SetFloat(key + ".a", value.a);
	}
	
	
	//---------------------------------------------------
	// FUNCIONS
	//---------------------------------------------------
	public static GameController i
	{
		get
		{
			if(instance == null)
			{
				// Needs an active scene object named "Common" that carries this component.
				instance = GameObject.Find("Common").GetComponent<GameController>();

				// Fix that makes iOS deserialiser not ignore [XmlArrayItemAttribute("string")] attribute
				try {
					// Any exception from setting the variable is swallowed, so the getter still
					// returns the instance.
					System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER","yes");
				} catch (System.Exception) {
					
				}
				
				
			}
			
			return instance;
		}
	}
	
	void Update() 
	{
			
	}
	
	public void StartGame()
	{
		// The coroutine reads garageScript.carSelected first, so a garage must already have been
		// instantiated.
		StartCoroutine(LoadGame(true));
	}
	
	public void StartGarage()
	{
		StartCoroutine(LoadGarage(true));
	}
	
	IEnumerator LoadGarage(bool loadingCam)
	{
		if(loadingCam)
		{
			loadingCamera.SetActive(true);
		}
		
		// Removes the race scene object when coming back from a race.
		Destroy(gameObj);
		
		float time = 0.0f;
		float acc = 0.0f;
		int count = 0;
		while(time < loadingTime)
		{
			yield return new WaitForSeconds(0.03f);
			
			// time advances 0.06 for each 0.03 s wait. With loadingTime 2.0 the bar fills in 34
			// steps, about 1 s of waiting.
			time += 0.06f;
			// The clamp makes the last step show exactly 100% and a rotation of -180 degrees.
			if(time > loadingTime)
				time = loadingTime;
			
			acc += Input.acceleration.x;
			count++;
			
			// The sprite turns from 0 to -180 degrees as time goes from 0 to loadingTime.
			loadingSprite.transform.eulerAngles = new Vector3(0,0,-180f*(time/loadingTime));
			
			// For example, time 1.0 of 2.0 shows the localised LOADING text followed by " 50%".
			loadingTxt.text = LocalizationManager.i.GetText("LOADING").ToUpper()+" "+Mathf.FloorToInt(time/loadingTime*100.0f)+"%";
			loadingTxt.color = Color.Lerp(startLoadingColor, Color.white, (time/loadingTime));
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// The garage is instantiated only after the bar and the extra half second finish. Only
		// then is the loading camera hidden.
		garageObj = Instantiate(garage, Vector3.zero, Quaternion.identity) as GameObject;
		garageScript = garageObj.GetComponent<Garage>();
		
		loadingCamera.SetActive(false);
	}
	
	IEnumerator LoadGame(bool loadingCam)
	{
		// Read before garageObj is destroyed below, because the selection lives on the garage
		// script.
		carSelected = garageScript.carSelected;
		
		if(loadingCam)
		{
			loadingCamera.SetActive(true);
		}
		
		Destroy(gameObj);
		
		Destroy(garageObj);
		
		float time = 0.0f;
		float acc = 0.0f;
		int count = 0;
		while(time < loadingTime)
		{
			yield return new WaitForSeconds(0.03f);
			
			// time advances 0.03 per 0.03 s wait with no clamp, so with loadingTime 2.0 the loop
			// runs about 67 times, roughly 2 s.
			time += 0.03f;
			
			// Tilt samples taken while the device is held still are summed for the calibration
			// below.
			acc += Input.acceleration.x;
			count++;
			
			loadingSprite.transform.eulerAngles = new Vector3(0,0,-180f*(time/loadingTime));
			
			loadingTxt.text = LocalizationManager.i.GetText("LOADING").ToUpper()+" "+Mathf.FloorToInt(time/loadingTime*100.0f)+"%";
			loadingTxt.color = Color.Lerp(startLoadingColor, Color.white, (time/loadingTime));
		}
			
		
		
		gamePaused = false;
		
		yield return new WaitForSeconds(0.5f);
		
		// The loop body runs at least once while loadingTime is above 0, so count is at least 1.
		// If loadingTime were 0, this would compute 0/0 and give NaN.
		accCalibarationVal = -(acc/count);
		
		gameObj = Instantiate(game, Vector3.zero, Quaternion.identity) as GameObject;
		gameScript = gameObj.GetComponent<Game>();
		
		loadingCamera.SetActive(false);
	}
}
