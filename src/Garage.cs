/*
 * Runs the garage screen, where the player picks, buys and customizes a car before choosing a game
 * mode and a location. Previous and next move an index through GameController's car prefabs, and
 * LoadCar swaps the shown model and then refreshes the locked overlay, upgrade prices, rims and
 * palette highlights. Paint, wheel and upgrade panels are toggled so that at most one opens per
 * click, and purchases spend GameController coins before calling SaveGame. Each frame the input is
 * polled, the model pivot is rotated and the coin labels are refreshed. selectedPart must be set
 * through SelectBody, SelectBody2, SelectGlass or SelectRims before setColor or ConfirmBuyColor,
 * since both branch on it.
 */
using UnityEngine;
using System.Collections;

public class Garage : MonoBehaviour {

	/// <summary>
	/// Model of the current car; LoadCar destroys it and replaces it with a new instance each time
	/// the selection changes.
	/// </summary>
	public GameObject carModel;
	public GameObject loadingLabel;
	/// <summary>
	/// PlayerCar component of carModel, looked up again after each instantiation.
	/// </summary>
	private PlayerCar carScript;

	/// <summary>
	/// Part that setColor, ColorOwned and ConfirmBuyColor act on; each one picks the matching
	/// palette and owned array from it.
	/// </summary>
	private CarPart selectedPart;
	
	public tk2dUIToggleButton btnPaint;
	public tk2dUIToggleButton btnWheels;
	public tk2dUIToggleButton btnUpgrade;

	public UIItem paintController;
	public UIItem rimsController;
	public UIItem upgradeController;
	
	[HideInInspector]
	public int carSelected;
	
	/// <summary>
	/// True while LoadCar runs, so PreviousCar and NextCar ignore clicks until it finishes.
	/// </summary>
	private bool loadingCar;
	
	public GameObject previousCar;
	public GameObject nextCar;

	public tk2dAlphaControl spriteBG;
	public tk2dAlphaControl spriteFG;
	
	// Bottom Menu objects
	public UIItem UIGameMode;
	public UIItem UIGameLocation;

	public UIItem backBanner;
	public UIItem topBanner;

	private Transform cameraPivotY;

	private bool rotate;
	private Vector2 touchPos;
	private Vector2 lastTouchPos;
	
	public tk2dTextMesh[] coinsTxt;
	
	public tk2dAlphaControl lockedCarAlpha;
	public tk2dTextMesh lockedCarPriceValue;
	
	/// <summary>
	/// Sentinel for "no touch": UpdateInput writes it into both touch positions on release, and
	/// RotateModel skips drag rotation while lastTouchPos.x equals it.
	/// </summary>
	private float NULL = -9999;

	public AlertDialogScript noMoney;
	public AlertDialogScript buyCar;
	public AlertDialogScript buyRims;
	public AlertDialogScript buyColor;
	
	public tk2dTextMesh upgradeSpeedText;
	public tk2dTextMesh upgradeHandlingText;
	public tk2dTextMesh upgradeBrakingText;
	
	// Local variables for car customization
	public Transform rimsTransform;
	public Transform palette1Transform;
	public Transform palette2Transform;
	public Transform palette3Transform;
	public Transform palette4Transform;
	
	public GameObject settings;
	
	[HideInInspector]
	public System.Collections.Generic.List<SetRims> rimsScript;
	[HideInInspector]
	public SetPartColor[] palette1color;
	[HideInInspector]
	public SetPartColor[] palette2color;
	[HideInInspector]
	public SetPartColor[] palette3color;
	[HideInInspector]
	public SetPartColor[] palette4color;
	
	[HideInInspector]
	public int buyRimsID;
	
	[HideInInspector]
	public int buyColorID;
	
	public tk2dSprite splash;
	
	public tk2dTextMesh textRecord0;
	public tk2dTextMesh textRecord1;
	public tk2dTextMesh textRecord2;

	public GameObject btnBplay;

	/// <summary>
	/// Seconds since the last drag; once it passes 15 the idle spin starts.
	/// </summary>
	private float lastRotation;
	private float rotationSpeed;

	private bool showingBG;

	// Use this for initialization
	void Awake () {
		// The car index comes from GameController, so the last used car is shown again when the
		// garage opens.
		carSelected = GameController.i.carSelected;
		StartCoroutine(LoadCar(carSelected));
		
		RenderSettings.fog = true;
		
		spriteBG.gameObject.SetActive (true);
		// Both overlays start fully transparent, and ShowBG then fades the foreground.
		spriteBG.initLists ();
		spriteBG.setAlpha (0f);
		
		spriteFG.gameObject.SetActive (true);
		spriteFG.initLists ();
		spriteFG.setAlpha (0f);
		StartCoroutine(ShowBG());

		lockedCarAlpha.initLists ();
		// The locked-car overlay stays hidden until LoadCar finds that the car is not owned.
		lockedCarAlpha.gameObject.SetActive (false);
		
		InitRims ();
		InitColors();

		GameController.i.PlayMusic(0);
	}

	void InitRims () {
		rimsScript = new System.Collections.Generic.List<SetRims>();
		foreach(Transform child in rimsTransform){
			rimsScript.Add(child.gameObject.GetComponent<SetRims>());
		}
	}
	
	void InitColors () {
	
		// Each palette has 8 slots, and each loop fills as many as its transform has children,
		// taking them in reverse order: i = 0 takes child 7, i = 7 takes child 0. Each id is set
		// to its slot index, and setColor uses that index.
		palette1color = new SetPartColor [8];
		palette2color = new SetPartColor [8];
		palette3color = new SetPartColor [8];
		palette4color = new SetPartColor [8];
		
		// Palette 1
		for(int i=0; i < palette1Transform.childCount; i++){
			palette1color[i] = palette1Transform.GetChild(7-i).gameObject.GetComponent<SetPartColor>();
			palette1color[i].id = i;
		}
		for(int i=0; i < palette2Transform.childCount; i++){
			palette2color[i] = palette2Transform.GetChild(7-i).gameObject.GetComponent<SetPartColor>();
			palette2color[i].id = i;
		}
		for(int i=0; i < palette3Transform.childCount; i++){
			palette3color[i] = palette3Transform.GetChild(7-i).gameObject.GetComponent<SetPartColor>();
			palette3color[i].id = i;
		}
		for(int i=0; i < palette4Transform.childCount; i++){
			palette4color[i] = palette4Transform.GetChild(7-i).gameObject.GetComponent<SetPartColor>();
			palette4color[i].id = i;
		}
	}

	void Start () {
		RenderSettings.fog = true;

		cameraPivotY = transform.FindChild("CameraPivotY");
		UpdateCarSelectors ();
		// Best scores are written once on Start and are not refreshed while the screen stays open.
		textRecord0.text = "" + GameController.i.bestScoreMode0;
		textRecord1.text = "" + GameController.i.bestScoreMode1;
		textRecord2.text = "" + GameController.i.bestScoreMode2;
	}

	void OnEnable () {
		RenderSettings.fog = true;

		// The arrow buttons are refreshed every time the object is enabled, so they always match
		// carSelected.
		UpdateCarSelectors ();
	}

	private void UpdateInput () {
		// The previous position is saved before the new one is read, so RotateModel can use the
		// difference between frames.
		lastTouchPos = touchPos;

		// A touch takes priority over the mouse; the mouse is only read while the left button is
		// held.
		if(Input.touches.Length > 0){
			touchPos = Input.touches[0].position;
		}
		else if (Input.GetMouseButton(0)) {
			touchPos = Input.mousePosition;
		}
		else {
			// On release both positions are reset to the sentinel, so on the next press the first
			// frame's delta is skipped rather than measured from the old point.
			rotate = false;
			touchPos = new Vector2(NULL, NULL);
			lastTouchPos = new Vector2(NULL, NULL);
		}
	}

	private void RotateModel () {
		// While dragging, the pivot turns by the horizontal finger delta times 50 degrees per
		// second; a 4-pixel move in a 0.02 s frame gives 4 degrees.
		if (rotate && lastTouchPos.x != NULL) {
			cameraPivotY.Rotate (Vector3.up * Time.deltaTime * (touchPos.x - lastTouchPos.x) * 50);
			lastRotation = 0;
			rotationSpeed = 0;
		}else {
			lastRotation += Time.deltaTime;
			// After 15 idle seconds the spin speed rises by one unit per second until it reaches
			// about 2, so the idle spin settles near 2 × 10 = 20 degrees per second.
			if (lastRotation > 15) {
				if(rotationSpeed < 2){
					rotationSpeed += Time.deltaTime;
				}
				cameraPivotY.Rotate (Vector3.up * Time.deltaTime * rotationSpeed * 10);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		UpdateInput ();
		RotateModel ();
		UpdateCoins ();

		// Escape does nothing while settings are open, steps back through the mode and location
		// menus when one is showing, and otherwise quits.
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(settings.activeInHierarchy){
				return;
			}
			if(UIGameLocation.isShowed || UIGameMode.isShowed){
				Back();
			}else{
				Application.Quit ();
			}
		}
	}
	
	private void UpdateCoins () {
		for (int i=0; i < coinsTxt.Length; i++) {
			coinsTxt[i].text = "" + GameController.i.coins;
		}
	}

	public void PreviousCar () {
		if (loadingCar) return;
		// The index is clamped to the prefab range, and the matching arrows are hidden at each end
		// by UpdateCarSelectors.
		if (carSelected > 0) {
			carSelected --;
			StartCoroutine (LoadCar (carSelected));
		}
	}

	public void NextCar () {
		if (loadingCar)return;
		if (carSelected < GameController.i.prefabCars.Length-1) {
			carSelected ++;
			StartCoroutine (LoadCar (carSelected));
		}
	}

	private void UpdateCarSelectors () {
		nextCar.SetActive (true);
		previousCar.SetActive (true);
		if (carSelected == GameController.i.prefabCars.Length - 1) {
			nextCar.SetActive (false);
		}
		if (carSelected == 0) {
			previousCar.SetActive (false);
		}
	}

	IEnumerator LoadCar (int id) {
		loadingCar = true;
		// Unity's Destroy takes effect at the end of the frame, so waiting one frame lets the old
		// model go before the new one is instantiated under this object.
		Destroy (carModel);
		UpdateCarSelectors ();
		yield return null;
		carModel = Instantiate(GameController.i.prefabCars[id],Vector3.zero,Quaternion.identity) as GameObject;
		carModel.transform.parent = transform;
		carScript = carModel.GetComponent<PlayerCar>();

		// Upgrade levels are read from PlayerPrefs keys built from the index, e.g.
		// "playerCars[2].upgradeSpeed" for car 2.
		upgradeController.GetComponent<UpgradeController>().SetUpgradeValues(
			PlayerPrefs.GetInt("playerCars[" + carSelected + "].upgradeSpeed"),
			PlayerPrefs.GetInt("playerCars[" + carSelected + "].upgradeHandling"),
			PlayerPrefs.GetInt("playerCars[" + carSelected + "].upgradeBraking")
		);
		updateCarMaterials();
		
		loadingCar = false;
		
		// An unowned car hides the play button, shows its price, forces all three customization
		// panels closed and turns their toggles off.
		if(GameController.i.playerCars[carSelected].owned){
			lockedCarAlpha.gameObject.SetActive (false);
			btnBplay.SetActive (true);
		}else{
			btnBplay.SetActive (false);
			lockedCarPriceValue.text = " " + GameController.i.carPrice[carSelected] + "$";
		
			lockedCarAlpha.setAlpha (1f);
			lockedCarAlpha.gameObject.SetActive (true);

			// Force hide
			StartCoroutine(rimsController.ForceHide());
			StartCoroutine(paintController.ForceHide());
			StartCoroutine(upgradeController.ForceHide());
			
			btnUpgrade.IsOn = false;
			btnPaint.IsOn = false;
			btnWheels.IsOn = false;
		}
		
		UpdatePrices();
		// Runs for owned and unowned cars alike, so the stored rims are shown and saved to
		// PlayerPrefs again on every load.
		setRims(GameController.i.playerCars[carSelected].rimsSelected);
		
		UpdatePaletteSelection();
	}
	
	public void setColor (int id) {
		// An unowned color is not applied; its index is kept and the buy dialog opens instead.
		if (!ColorOwned(id)) {
			buyColorID = id;
			BuyColorDialog();
			return;
		}
	
		// Each part maps to its own palette: BODY to 1, BODY2 to 2, GLASS to 3, RIMS to 4. The
		// chosen index is stored on the car and persisted by UpdatePaletteSelection.
		if (selectedPart == CarPart.BODY){
			carScript.SetPartColor(selectedPart, palette1color[id].sprite.color);
			GameController.i.playerCars[carSelected].palette1Selected = id;
		}else if(selectedPart == CarPart.BODY2){
			carScript.SetPartColor(selectedPart, palette2color[id].sprite.color);
			GameController.i.playerCars[carSelected].palette2Selected = id;
		}else if(selectedPart == CarPart.GLASS){
			carScript.SetPartColor(selectedPart, palette3color[id].sprite.color);
			GameController.i.playerCars[carSelected].palette3Selected = id;
		}else if(selectedPart == CarPart.RIMS){
			carScript.SetPartColor(selectedPart, palette4color[id].sprite.color);
			GameController.i.playerCars[carSelected].palette4Selected = id;
		}
		
		UpdatePaletteSelection();
	}
	
	/// <summary>
	/// Returns false for any part other than the four listed, and for any color that is not owned
	/// in the selected part's palette.
	/// </summary>
	private bool ColorOwned(int id) {
		if (selectedPart == CarPart.BODY) {
			if (GameController.i.palette1Owned [id]){
				return true;
			}
		}
		if (selectedPart == CarPart.BODY2) {
			if (GameController.i.palette2Owned[id]){
				return true;
			}
		}
		if (selectedPart == CarPart.GLASS) {
			if ( GameController.i.palette3Owned[id]){
				return true;
			}
		}
		if (selectedPart == CarPart.RIMS) {
			if (GameController.i.palette4Owned[id]){
				return true;
			}
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Applies the rims to the model, stores them on the car, persists them under
	/// "playerCars[n].rimsSelected" and refreshes the highlight.
	/// </summary>
	public void setRims (int id) {
		carScript.SetRims(id);
		
		GameController.i.playerCars[carSelected].rimsSelected = id;
		PlayerPrefs.SetInt("playerCars[" + carSelected + "].rimsSelected", id );
		UpdateRimSelection ();
	}
	
	private void UpdateRimSelection() {
		for(int i=0; i < rimsScript.Count; i++){
			if(rimsScript[i].id == GameController.i.playerCars[carSelected].rimsSelected){
				rimsScript[i].Select(true);
			}else{
				rimsScript[i].Select(false);
			}
		}
	}
	
	private void UpdatePaletteSelection() {
		
		Debug.Log ("UpdatePaletteSelection()");
	
		// Unowned colors are shown locked; owned ones are selected only if they match the car's
		// stored choice for that palette.
		for (int i=0; i < GameController.i.palette1Owned.Length; i++) {
			
			if(!GameController.i.palette1Owned[i]){
				palette1color[i].Lock();
			}else{
				palette1color[i].Select(GameController.i.playerCars[carSelected].palette1Selected == i);
			}
		}
		for (int i=0; i < GameController.i.palette2Owned.Length; i++) {
			if(!GameController.i.palette2Owned[i]){
				palette2color[i].Lock();
			}else{
				palette2color[i].Select(GameController.i.playerCars[carSelected].palette2Selected == i);
			}
		}
		for (int i=0; i < GameController.i.palette3Owned.Length; i++) {
			if(!GameController.i.palette3Owned[i]){
				palette3color[i].Lock();
			}else{
				palette3color[i].Select(GameController.i.playerCars[carSelected].palette3Selected == i);
			}
		}
		for (int i=0; i < GameController.i.palette4Owned.Length; i++) {
			if(!GameController.i.palette4Owned[i]){
				palette4color[i].Lock();
			}else{
				palette4color[i].Select(GameController.i.playerCars[carSelected].palette4Selected == i);
			}
		}
		
		// All four palette choices for the current car are written to PlayerPrefs on each refresh.
		PlayerPrefs.SetInt("playerCars[" + carSelected + "].palette1Selected", GameController.i.playerCars[carSelected].palette1Selected );
		PlayerPrefs.SetInt("playerCars[" + carSelected + "].palette2Selected", GameController.i.playerCars[carSelected].palette2Selected );
		PlayerPrefs.SetInt("playerCars[" + carSelected + "].palette3Selected", GameController.i.playerCars[carSelected].palette3Selected );
		PlayerPrefs.SetInt("playerCars[" + carSelected + "].palette4Selected", GameController.i.playerCars[carSelected].palette4Selected );
	}

	public void SelectBody () { selectedPart = CarPart.BODY;}
	public void SelectBody2 () { selectedPart = CarPart.BODY2;}
	public void SelectGlass () { selectedPart = CarPart.GLASS;}
	public void SelectRims () { selectedPart = CarPart.RIMS;}

	public void StartGame () {

		// Playing an unowned car opens the buy dialog instead of the mode menu.
		if(!GameController.i.playerCars[carSelected].owned){
			BuyCarDialog();
			return;
		}
		
		if(showingBG){
			StopCoroutine(ShowBG());
		}
		StartCoroutine(UIGameMode.Show());
		// The background fades from its current alpha to 0.8 over 0.5 s behind the mode menu.
		StartCoroutine(spriteBG.Fade(spriteBG.GetAlpha(), 0.8f, 0.5f));
		StartCoroutine(backBanner.Show());
	}
	
	public void RotationClick () {
		// Active rotation
		rotate = true;
	}
	
	public void RotationRelease () {
	}
		
	public void PaintClick () {
		// While any panel is animating, the click only inverts IsOn, and no panel opens or closes.
		if (paintController.animating || rimsController.animating || upgradeController.animating){
			btnPaint.IsOn = !btnPaint.IsOn;
			return;
		}
		if(!GameController.i.playerCars[carSelected].owned){
			btnPaint.IsOn = false;
			return;
		}
		// Opening one panel first hides the other two and clears their toggles, so only one stays
		// open.
		if(btnPaint.IsOn ){
			DeactivateWheelsMenu();
			DeactivateUpgradesMenu();
			ActivatePaintMenu();
		}
		else {
			DeactivatePaintMenu();
		}
	}
	
	public void WheelsClick () {
		if (paintController.animating || rimsController.animating || upgradeController.animating){
			btnWheels.IsOn = !btnWheels.IsOn;
			return;
		}
		if(!GameController.i.playerCars[carSelected].owned){
			btnWheels.IsOn = false;
			return;
		}
		if(btnWheels.IsOn){
			DeactivatePaintMenu();
			DeactivateUpgradesMenu();
			ActivateWheelsMenu();
		}else{
			DeactivateWheelsMenu();
		}
	}
	
	public void UpgradeClick () {
		// Here ownership is checked before the animation guard, in the opposite order from
		// PaintClick and WheelsClick.
		if(!GameController.i.playerCars[carSelected].owned){
			btnUpgrade.IsOn = false;
			return;
		}
		if (paintController.animating || rimsController.animating || upgradeController.animating){
			btnUpgrade.IsOn = !btnUpgrade.IsOn;
			return;
		}
		if(btnUpgrade.IsOn){
			DeactivatePaintMenu();
			DeactivateWheelsMenu();
			ActivateUpgradesMenu();
		}else{
			DeactivateUpgradesMenu();
		}
	}
	
	private void ActivatePaintMenu () {
		StartCoroutine(paintController.Show());
	}
	
	/// <summary>
	/// Hiding also clears the toggle, so the button stays in step when another panel's click closes
	/// this one.
	/// </summary>
	private void DeactivatePaintMenu () {
		StartCoroutine(paintController.Hide());
		btnPaint.IsOn = false;
	}
	
	private void ActivateWheelsMenu () {
		StartCoroutine(rimsController.Show());
	}
	
	private void DeactivateWheelsMenu () {
		StartCoroutine(rimsController.Hide());
		btnWheels.IsOn = false;
	}
	
	private void ActivateUpgradesMenu () {
		StartCoroutine(upgradeController.Show());
	}
	
	private void DeactivateUpgradesMenu () {
		StartCoroutine(upgradeController.Hide());
		btnUpgrade.IsOn = false;
	}
	
	/// <summary>
	/// Game modes are numbered 1 to 3, while SetLocation1 to SetLocation4 pass zero-based locations
	/// 0 to 3.
	/// </summary>
	public void SetGameMode1 () {
		SetGameMode(1);
	}
	public void SetGameMode2 () {
		SetGameMode(2);
	}
	public void SetGameMode3 () {
		SetGameMode(3);
	}
	
	public void SetLocation1 () {
		SetLocation(0);
	}
	public void SetLocation2 () {
		SetLocation(1);
	}
	public void SetLocation3 () {
		SetLocation(2);
	}
	public void SetLocation4 () {
		SetLocation(3);
	}
	
	/// <summary>
	/// Choosing a mode swaps the mode menu for the location menu, and choosing a location starts
	/// the game.
	/// </summary>
	private void SetGameMode (int mode) {
		GameController.i.gameMode = mode;
		StartCoroutine(UIGameMode.ForceHide());
		StartCoroutine(UIGameLocation.Show());
	}
	
	/// <summary>
	/// Back steps from the location menu to the mode menu, or from the mode menu back to the garage
	/// by clearing the background alpha and hiding both banners.
	/// </summary>
	public void Back() {
		if(UIGameLocation.isShowed){
			StartCoroutine(UIGameLocation.ForceHide());
			StartCoroutine(UIGameMode.Show());
		}else if(UIGameMode.isShowed){
			StartCoroutine(UIGameMode.ForceHide());
			spriteBG.setAlpha(0);
			StartCoroutine(topBanner.ForceHide());
			StartCoroutine(backBanner.ForceHide());
		}		
	}
	
	void SetLocation (int location) {
		GameController.i.gameLocation = location;
		// The garage's selection is copied back to GameController before StartGame, so the chosen
		// car is used in play.
		GameController.i.carSelected = carSelected;
		GameController.i.StartGame ();
	}
	
	IEnumerator ShowBG () {
		// The splash shows only while GameController's flag is set, and clearing it here means
		// later visits skip it. After 2 s the foreground fades in over 0.5 s, the splash is hidden
		// behind it, and the foreground fades out again.
		if(GameController.i.showSplash){
			splash.gameObject.SetActive(true);
			GameController.i.showSplash = false;
			yield return new WaitForSeconds(2f);
			
			showingBG = true;
			StartCoroutine(spriteFG.Fade(0, 1, 0.5f));
			yield return new WaitForSeconds(0.5f);
			splash.gameObject.SetActive(false);
			StartCoroutine(spriteFG.Fade(1, 0, 0.5f));
		}else{
			splash.gameObject.SetActive(false);
			// Without the splash, the foreground starts opaque and only fades out.
			spriteFG.setAlpha(1);
			
			showingBG = true;
			StartCoroutine(spriteFG.Fade(1, 0, 0.5f));
		}
		// The fades run as separate coroutines, so this flag is cleared as soon as the last fade
		// is started, not when it ends.
		showingBG = false;
	}
	
	public void updateCarMaterials () {
		// Stored colors for the current car are copied onto the body, second body and glass
		// materials; the rims color is passed to PlayerCar, which applies it.
		carScript.carBody.material.color = GameController.i.playerCars[carSelected].colorBody;
		carScript.carBody2.material.color = GameController.i.playerCars[carSelected].colorBody2;
		carScript.carGlass.material.color = GameController.i.playerCars[carSelected].colorGlass;
		
		carScript.rimsColor = GameController.i.playerCars[carSelected].colorRims;
		carScript.UpdateRimsColor();
	}
	
	public void BuyCar () {
		if(GameController.i.playerCars[carSelected].owned){
			return;
		}
		// Example: with 500 coins and a price of 300, coins drop to 200, the car is marked owned,
		// the game is saved and the lock overlay fades out over 0.3 s.
		if(GameController.i.coins >= GameController.i.carPrice[carSelected]){
			GameController.i.coins -= GameController.i.carPrice[carSelected];
			GameController.i.playerCars[carSelected].owned = true;
			GameController.i.SaveGame ();
			StartCoroutine(lockedCarAlpha.Fade(lockedCarAlpha.GetAlpha(), 0, 0.3f));
			
			btnBplay.SetActive(true);
		}else{
			NoMoneyDialog();
		}
	}

	public void NoMoneyDialog() {
		// An already open dialog is deactivated and activated again, so it goes through activation
		// afresh.
		if(noMoney.gameObject.activeInHierarchy){
			noMoney.gameObject.SetActive(false);
		}
		noMoney.gameObject.SetActive(true);
	}
	
	public void BuyCarDialog() {
		if(buyCar.gameObject.activeInHierarchy){
			buyCar.gameObject.SetActive(false);
		}
		buyCar.gameObject.SetActive(true);
	}
	
	public void BuyColorDialog() {
		if(buyColor.gameObject.activeInHierarchy){
			buyColor.gameObject.SetActive(false);
		}
		// The price is read at buyColorID, so setColor must set that index before this opens.
		buyColor.alertText[0].text = " " + GameController.i.colorPrice[buyColorID] + "$";
		buyColor.gameObject.SetActive(true);
	}
	
	public void UpdatePrices(){
		// Each stat shows the price for its current level, or "MAX." once the level reaches 20 or
		// the car's own limit. For example, speed level 3 with maxSpeed 10 shows upgradePrice[3].
		if(GameController.i.playerCars[carSelected].upgradeSpeed < 20 && GameController.i.playerCars[carSelected].upgradeSpeed < GameController.i.prefabCars[carSelected].GetComponent<PlayerCar>().maxSpeed){
			upgradeSpeedText.text = "" + GameController.i.upgradePrice[GameController.i.playerCars[carSelected].upgradeSpeed] + "$";
		}else{
			upgradeSpeedText.text = "MAX.";
		}
		
		if(GameController.i.playerCars[carSelected].upgradeHandling < 20 && GameController.i.playerCars[carSelected].upgradeHandling < GameController.i.prefabCars[carSelected].GetComponent<PlayerCar>().maxHandling){
			upgradeHandlingText.text = "" + GameController.i.upgradePrice[GameController.i.playerCars[carSelected].upgradeHandling] + "$";
		}else{
			upgradeHandlingText.text = "MAX.";
		}
		
		if(GameController.i.playerCars[carSelected].upgradeBraking < 20 && GameController.i.playerCars[carSelected].upgradeBraking < GameController.i.prefabCars[carSelected].GetComponent<PlayerCar>().maxBraking){
			upgradeBrakingText.text = "" + GameController.i.upgradePrice[GameController.i.playerCars[carSelected].upgradeBraking] + "$";
		}else{
			upgradeBrakingText.text = "MAX.";
		}
	}
	
	/// <summary>
	/// part 0 is speed, 1 is handling and 2 is braking. It returns true only when coins were spent,
	/// and then the game is saved.
	/// A failed attempt always shows the no-money dialog, even when the stat was already at its
	/// limit.
	/// </summary>
	public bool Upgrade (int part) {
		
		bool output = false;
		
		if (part == 0) {
			// The price is indexed by the current level. For speed and handling the coin check
			// runs before the limit check, so at the limit with too few coins the no-money path
			// runs. For braking the limit is checked first.
			if(GameController.i.coins >= GameController.i.upgradePrice[GameController.i.playerCars[carSelected].upgradeSpeed]){
				if (GameController.i.playerCars[carSelected].upgradeSpeed >= GameController.i.prefabCars[carSelected].GetComponent<PlayerCar>().maxSpeed) {
					// This early return skips both the no-money dialog and the price refresh at
					// the end.
					return false;
				}
				// Example: level 4, 1000 coins and upgradePrice[4] = 250 leave 750 coins and level
				// 5.
				GameController.i.coins -= GameController.i.upgradePrice[GameController.i.playerCars[carSelected].upgradeSpeed];
				GameController.i.playerCars[carSelected].upgradeSpeed++;
				output = true;
			}
		}else if (part == 1) {
			if(GameController.i.coins >= GameController.i.upgradePrice[GameController.i.playerCars[carSelected].upgradeHandling]){
				if (GameController.i.playerCars[carSelected].upgradeHandling >= GameController.i.prefabCars[carSelected].GetComponent<PlayerCar>().maxHandling) {
					return false;
				}
				GameController.i.coins -= GameController.i.upgradePrice[GameController.i.playerCars[carSelected].upgradeHandling];
				GameController.i.playerCars[carSelected].upgradeHandling++;
				output = true;
			}
		}else if (part == 2) {
			if (GameController.i.playerCars[carSelected].upgradeBraking >= GameController.i.prefabCars[carSelected].GetComponent<PlayerCar>().maxBraking) {
					return false;
			}
			if(GameController.i.coins >= GameController.i.upgradePrice[GameController.i.playerCars[carSelected].upgradeBraking]){
				GameController.i.coins -= GameController.i.upgradePrice[GameController.i.playerCars[carSelected].upgradeBraking];
				GameController.i.playerCars[carSelected].upgradeBraking++;
				output = true;
			}
		}
		
		if (!output){
			NoMoneyDialog();
		}else{
			GameController.i.SaveGame();
		}
		
		// Prices are refreshed through GameController's garage reference, so the labels show the
		// next level's cost.
		GameController.i.garageScript.UpdatePrices();
		return output;
	}
	
	public void BuyRims(int rimsID){
		// rimsID is one-based, while rimsPrice and buyRimsID are zero-based; rimsID 3 reads
		// rimsPrice[2].
		buyRims.alertText[0].text = " " + GameController.i.rimsPrice[rimsID-1] + "$";
		buyRims.gameObject.SetActive(true);
	
		buyRimsID = rimsID-1;
	}
	
	public void ConfirmBuyRims(){
		// Reads the index that BuyRims stored. The dialog is closed whether or not the purchase
		// succeeds.
		if(GameController.i.coins >= GameController.i.rimsPrice[buyRimsID]){
			GameController.i.coins -= GameController.i.rimsPrice[buyRimsID];
			GameController.i.rimsOwned[buyRimsID] = true;
			GameController.i.SaveGame();
			UpdateRimSelection();
		}else{
			NoMoneyDialog();
		}
		buyRims.CloseWindow();
	}
	
	public void ConfirmBuyColor(){
		if(GameController.i.coins >= GameController.i.colorPrice[buyColorID]){
			GameController.i.coins -= GameController.i.colorPrice[buyColorID];
			// Ownership goes to the palette of the part selected at confirmation time. The color
			// is marked owned but not applied, so another setColor call is needed to use it.
			if (selectedPart == CarPart.BODY){
				GameController.i.palette1Owned[buyColorID] = true;
			}else if(selectedPart == CarPart.BODY2){
				GameController.i.palette2Owned[buyColorID] = true;
			}else if(selectedPart == CarPart.GLASS){
				GameController.i.palette3Owned[buyColorID] = true;
			}else if(selectedPart == CarPart.RIMS){
				GameController.i.palette4Owned[buyColorID] = true;
			}
			GameController.i.SaveGame();
			UpdatePaletteSelection();
		}else{
			NoMoneyDialog();
		}
		buyColor.CloseWindow();
	}
	
	private void OpenSettings (){
		settings.SetActive(true);
	}
}
