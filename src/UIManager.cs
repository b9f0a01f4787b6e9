/*
 * Drives the in-game HUD and the end-of-match screens. Awake publishes the component through the
 * static Instance so that gameplay code can push health, ammo, XP and icon updates. The button
 * handlers forward UI input to GameManager.localPlayer, GameManager or the lobby. Start must run
 * before any respawn or round-end panel is shown, because it caches the Text children of every
 * respawnListItems row that those panels fill. Timed effects run as coroutines on this component:
 * the respawn countdown, the kill popup, the XP count-up and the single-player ending. The
 * StopAllCoroutines call in showRoundEnding therefore ends all of them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Analytics;
using Prototype.NetworkLobby;
using UnityEngine.Advertisements;
using UnityStandardAssets.Utility;
using UnityStandardAssets.ImageEffects;

public class UIManager : MonoBehaviour {

	public UIBarScript healthBar;
	public Text remainingAmmo;
	public Text throwableAmmo;
	public GameObject blastButton;
	public Text remainingMags;
	public Text experienceText;
	public Image gunSprite;
	public Image secondaryGunSprite;
	public RotateSprite reloadRotator;
	/// <summary>
	/// Set in Awake, so when several instances wake, the last one to run Awake is the one other
	/// code reaches.
	/// </summary>
	public static UIManager Instance;
	public GameObject tutorialScreen;
	[Header("Level Loading Graphic")]
	public GameObject levelLoadingGraphic;
	[Header("Handling Zoom")]
	public Image zoomImage;
	public Sprite zoomInSprite;
	public Sprite zoomOutSprite;
	/// <summary>
	/// Index into heights and distances for the current camera preset; starts at 0 and is advanced
	/// only by UserInputZoom.
	/// </summary>
	private int currentZoom;
	public ClearSight clearSight;
	/// <summary>
	/// Paired by index with heights, and UpdateZoom reads both at the same index, so distances
	/// needs at least as many entries as heights.
	/// </summary>
	public float[] distances;
	public float[] heights;
	[Header("Number of enemies")]
	public Text numEnemiesText;
	[Header("Pause Panel")]
	public GameObject pausePanel;
	public Button backButton;
	[Header("Respawning Panel")]
	public Button RoundEndExitButton;
	public GameObject respawnPanel;
	public Text respawnCountdown;
	public GameObject[] respawnListItems;
	/// <summary>
	/// Filled in Start with one entry per respawnListItems row, so index j in these arrays
	/// addresses the same row as respawnListItems[j].
	/// </summary>
	private Text[] respawnListItemName;
	private Text[] respawnListItemKills;
	private Text[] respawnListItemDeaths;
	private Text[] respawnListItemTotal;
	[Header("Single Player Death Panel")]
	public GameObject singlePlayerDeathPanel;
	public GameObject winBackground;
	public GameObject loseBackground;
	public GameObject playAgainWithShotgunButtonGO;
	public GameObject doubleXPButtonGO;
	public GameObject leaderboardButton;
	public Text winloseText;
	public Text killsText;
	public Text xpsText;
	public AudioClip winMusic;
	public AudioClip loseMusic;
	public AudioClip airpornMusic;
	public AudioClip deathBGM;
	[Header("Kill Type Popup")]
	public GameObject killTypePanel;
	public Text killTypeXP;
	public Text killTypeText;
	public float killTypeFadeSpeed = 1f;
	public float killTypeStayTime = 1f;
	[Header("Particle Settings Button")]
	public Text particleSettingsButtonText;
	[Header("Picking Up Weapons")]
	public GameObject pickupButton;
	public Image pickupImage;
	/// <summary>
	/// Set by ShowPickupButton and may still be null, which UserInputPickupButton checks before
	/// use.
	/// </summary>
	private PickUp currentPickup;

	//===================================================================
	//========================= General UI ==============================
	//======================== Buttons ===================================
	//===================================================================

	public void UserInputLeaderboardButton(){
		GameManager.Instance.ShowLeaderboardOfCurrentMap();
	}

	public void ShowBlastButton(){
		blastButton.SetActive(true);
	}

	/// <summary>
	/// The button is hidden right after the detonate request, so ShowBlastButton must be called
	/// again before it can be used a second time.
	/// </summary>
	public void UserInputBlastButton(){
		GameManager.localPlayer.UserInputExplodeC4 ();
		blastButton.SetActive(false);
	}

	public void ShowPickupButton(PickUp pickup, Sprite icon){
		pickupImage.sprite = icon;
		currentPickup = pickup;
		pickupButton.SetActive (true);
	}

	public void LevelLoaded(){
		levelLoadingGraphic.SetActive (false);
	}

	/// <summary>
	/// The button is hidden even when no pickup is stored.
	/// </summary>
	public void UserInputPickupButton(){
		print ("pressed pickup button");
		if (currentPickup != null) {
			currentPickup.PickItUp(GameManager.localPlayerName);
		}
		pickupButton.SetActive(false);
	}

	public void HidePickupButton(){
		pickupButton.SetActive (false);
	}

	public void ToggleEnvironmentParticles(){
		// Flips the global flag and rewrites the label with the same text Start uses, so the label
		// always matches the flag.
		GameManager.environmentImpactParticles = !GameManager.environmentImpactParticles;
		particleSettingsButtonText.text = "Bullet Holes are " + (GameManager.environmentImpactParticles ? "On" : "Off");
	}
	
	/// <summary>
	/// Both branches send an analytics event and then always leave through
	/// LobbyManager.GoBackButton. The multiplayer branch also reads the SmoothFollow on the main
	/// camera's parent, so that component must exist there.
	/// </summary>
	public void UserInputBackButton(){
		if (LobbyManager.s_Singleton.singlePlayer){
			// analytics
			Dictionary<string, object> analyticValues = new Dictionary<string, object>();
			analyticValues.Add("playerName", GameManager.GetUsername(GameManager.localPlayerName));
			analyticValues.Add("sceneName", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			analyticValues.Add("difficulty", GameManager.difficulty.ToString());
			Analytics.CustomEvent("singlePlayerQuit", analyticValues);
		}
		else{
			// analytics
			Dictionary<string, object> analyticValues = new Dictionary<string, object>();
			analyticValues.Add("playerName", GameManager.GetUsername(GameManager.localPlayerName));
			analyticValues.Add("sceneName", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			analyticValues.Add("numberOfPlayers", NetworkPlayerCounter.numberOfPlayers);
			analyticValues.Add("isHoster", GameManager.localPlayer.isServer);
			
			// whether the boy got to play. if the everyoneready flag is true, then it means the boy is playing.
			analyticValues.Add("gameWasStartedSuccessfully", GameManager.everyoneReady);
			
			// whether boy was able to focus
			analyticValues.Add("cameraFocussed", UnityEngine.Camera.main.transform.parent.GetComponent<SmoothFollow>().target != null);
			
			Analytics.CustomEvent("multiplayerQuit", analyticValues);
		}
		LobbyManager.s_Singleton.GoBackButton();
	}

	/// <summary>
	/// In multiplayer the time scale is left alone, so pausing does not stop time there.
	/// </summary>
	public void UserInputPausButton(){
		if (!GameManager.multiplayer) {
			Time.timeScale = 0;
		}
	}

	/// <summary>
	/// Unlike the resume button, this restores normal speed in every mode.
	/// </summary>
	public void ResetTimeScale(){
		Time.timeScale = 1;
	}

	///for single player only
	public void UserInputResumeButton(){
		if (!GameManager.multiplayer) {
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Cycles through the presets and wraps around: with three heights, presses go 0 → 1 → 2 → 0.
	/// </summary>
	public void UserInputZoom(){
		if (currentZoom < heights.Length - 1) {
			currentZoom++;
			UpdateZoom(currentZoom);	
		}
		else {
			currentZoom = 0;
			UpdateZoom(currentZoom);
		}
	}

	/// <summary>
	/// The last preset shows the zoom-in icon because the next press returns to preset 0; every
	/// other level shows zoom-out. zoomLevel must be a valid index into both arrays.
	/// </summary>
	public void UpdateZoom(int zoomLevel){
		clearSight.SetCameraZoom(heights[zoomLevel], distances[zoomLevel]);
		
		if (zoomLevel == heights.Length - 1) {
			zoomImage.sprite = zoomInSprite;
		}
		else {
			zoomImage.sprite = zoomOutSprite;
		}
	}

	public void UserInputSwitchWeapon(){
		GameManager.localPlayer.UserInputSwitchGun();
	}

	public void UserInputReload(){
		GameManager.localPlayer.UserInputReload();
	}

	public void UserInputMelee(){
		GameManager.localPlayer.UserInputMelee();
	}

	public void UserInputGrenade(){
		GameManager.localPlayer.UserInputGrenade();
	}
	//===================================================================
	//===================================================================
	//===================================================================
	
	private Text getListItemName(GameObject listItem){
		// These lookups require every row to have children named Name, Kills, Deaths and Total,
		// each carrying a Text component.
		return listItem.transform.FindChild("Name").GetComponent<Text>();
	}

	private Text getListItemKills(GameObject listItem){
		return listItem.transform.FindChild("Kills").GetComponent<Text>();
	}

	private Text getListItemDeaths(GameObject listItem){
		return listItem.transform.FindChild("Deaths").GetComponent<Text>();
	}

	private Text getListItemTotal(GameObject listItem){
		return listItem.transform.FindChild("Total").GetComponent<Text>();
	}
	

	public void SetNumberOfEnemies (int num){
		numEnemiesText.text = "" + num;
	}

	/// <summary>
	/// Writes to the same label as SetNumberOfEnemies, so the two calls overwrite each other.
	/// </summary>
	public void SetRemainingTime(int seconds){
		// Splits the seconds into minutes and remainder. For example, 125 gives minutes 2 and
		// seconds 5, shown as 2:05.
		int minutes = seconds / 60;
		seconds -= minutes * 60;
		numEnemiesText.text = minutes + ":" + seconds.ToString("00");
	}

	void Awake(){
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		// The tutorial appears once: the flag is saved as soon as the screen is shown, so later
		// starts hide it.
		if (!Saver.knowsControls()){
			tutorialScreen.SetActive(true);
			Saver.setKnowsControls();
		}
		else{
			tutorialScreen.SetActive(false);
		}
		// Replaces whatever ClearSight was assigned in the Inspector with the one found on the
		// main camera's parent.
		clearSight = UnityEngine.Camera.main.transform.parent.GetComponent<ClearSight>();
		RoundEndExitButton.gameObject.SetActive (false);
		respawnListItemName = new Text[respawnListItems.Length];
		respawnListItemKills = new Text[respawnListItems.Length];
		respawnListItemDeaths = new Text[respawnListItems.Length];
		respawnListItemTotal = new Text[respawnListItems.Length];
		particleSettingsButtonText.text = "Bullet Holes are " + (GameManager.environmentImpactParticles ? "On" : "Off");
		// Caches the four Text components of each row once, so the scoreboard updates need no
		// child lookups.
		for (int i = 0; i < respawnListItems.Length; i++) {
			respawnListItemName[i] = getListItemName(respawnListItems[i]);
			respawnListItemKills[i] = getListItemKills(respawnListItems[i]);
			respawnListItemDeaths[i] = getListItemDeaths(respawnListItems[i]);
			respawnListItemTotal[i] = getListItemTotal(respawnListItems[i]);
		}
	}

	/// <summary>
	/// Shows the count, waits one scaled second, then lowers the count by one. A start of 3 shows
	/// 3, 2 and 1 and ends without displaying 0. A start of 2.5 shows 2.5, 1.5 and then 0.5.
	/// </summary>
	private IEnumerator BeginRespawnCountdown (float count){
		while (count > 0) {
			updateRespawnCountdown(count);
			yield return new WaitForSeconds(1);
			count--;
		}
	}

	private void updateRespawnCountdown (float newTime){
		respawnCountdown.text = "Respawning in " + newTime + "...";
	}

	/// <summary>
	/// Reads the first element of each dictionary's Values as the player's totals, so kills and xp
	/// each need at least one entry. The texts and buttons are set at once, but the panel itself
	/// appears only after the SinglePlayerEnding delay. The ad buttons show only when
	/// Advertisement.IsReady: double XP on a win, play again with the shotgun on a loss.
	/// </summary>
	public void showSinglePlayerDeathPanel(bool win, Dictionary<string, int> kills, Dictionary<string, int> xp, string winText = "You Won"){
		StartCoroutine (SinglePlayerEnding(win));
		int[] killsArray = kills.Values.ToArray();
		killsText.text = "" + killsArray[0];
		int[] xpArray = xp.Values.ToArray();
		xpsText.text = "" + xpArray[0];
		playAgainWithShotgunButtonGO.SetActive(false);
		doubleXPButtonGO.SetActive(false);
		if (win) {
			// The leaderboard button appears only for a win while connected to Google Play Games.
			if (LobbyManager.IsConnectedToGooglePlayGames){
				leaderboardButton.SetActive(true);
			}
			else {
				leaderboardButton.SetActive(false);
			}
			winBackground.SetActive(true);
			loseBackground.SetActive(false);
			if (Advertisement.IsReady ()) {
				doubleXPButtonGO.SetActive(true);
			}
			// winText is used only for wins; a loss always shows "You Lost".
			winloseText.text = winText;
		}
		else {
			leaderboardButton.SetActive(false);
			winBackground.SetActive(false);
			loseBackground.SetActive(true);
			if (Advertisement.IsReady ()) {
				playAgainWithShotgunButtonGO.SetActive(true);
			}
			winloseText.text = "You Lost";
		}
	}

	public void singlePlayerPlayAgain(){
		stopWinSound();
		GameManager.Instance.SPPlayAgain(false);
	}
	
	public void playAgainWithShotgunButton(){
		stopWinSound();
		// The outcome arrives later in HandleAdResultPlayWithShotgun, and only a finished ad
		// restarts the game.
		Advertisement.Show (new ShowOptions{ resultCallback = HandleAdResultPlayWithShotgun});
	}
	
	public void doubleXPButton(){
		stopWinSound();
		Advertisement.Show (new ShowOptions{ resultCallback = HandleAdResultDoubleCoins});
	}
	
	/// <summary>
	/// Failed and skipped ads only log a message and leave the panel as it is.
	/// </summary>
	public void HandleAdResultPlayWithShotgun(ShowResult result){
		switch(result){
		case ShowResult.Failed:
			Debug.Log("Ad Play Failed");
			break;
		case ShowResult.Skipped:
			Debug.Log("Ad Skipped");
			break;
		case ShowResult.Finished:
			singlePlayerDeathPanel.SetActive(false);
			GameManager.Instance.SPPlayAgain(true);
			break;
		}
	}
	
	public void HandleAdResultDoubleCoins(ShowResult result){
		switch(result){
		case ShowResult.Failed:
			Debug.Log("Ad Play Failed");
			break;
		case ShowResult.Skipped:
			Debug.Log("Ad Skipped");
			break;
		case ShowResult.Finished:
			GameUtils.playSound(airpornMusic, GetComponent<AudioSource>());
			// Reads the XP back from the label that showSinglePlayerDeathPanel wrote, adds it to
			// the saved "xp" score once more, and animates the label to twice the value. For
			// example, 150 adds 150 to the stored total and counts the label from 150 up to 300.
			int xpGained = int.Parse(xpsText.text);
			Saver.saveScore("xp",Saver.getScore("xp") + xpGained);
			StopCoroutine("CountTo");
			StartCoroutine(CountTo(xpGained,xpGained*2,xpsText));
			// Hidden so the bonus cannot be claimed again until showSinglePlayerDeathPanel sets
			// the buttons up anew.
			doubleXPButtonGO.SetActive(false);
			break;
		}
	}
	
	/// <summary>
	/// Each frame writes the linear interpolation truncated to int; for 150 to 300, halfway through
	/// shows 225. The loop stops before progress reaches 1, so the exact end value is written
	/// afterwards. It uses scaled deltaTime, so it stalls while the time scale is 0.
	/// </summary>
	private IEnumerator CountTo(int start, int end, Text textView, float duration = 1f) {
		float timer = 0f;
		while (timer < duration) {
			float progress = timer / duration;
			textView.text = "" + (int)Mathf.Lerp (start,end,progress);
			yield return null;
			timer += Time.deltaTime;
		}
		textView.text = "" + end;
	}

	/// <summary>
	/// Runs the ending in slow motion at 0.3 scale. WaitForSeconds uses scaled time, so the 1.2
	/// second wait lasts about 4 real seconds (1.2 / 0.3). A loss also turns on grayscale and the
	/// death music first. Afterwards normal speed returns, the panel opens, and both camera effects
	/// are switched off whatever the result.
	/// </summary>
	private IEnumerator SinglePlayerEnding(bool win){
		Time.timeScale = 0.3f;
		UpdateZoom(0);
		if (!win) {
			UnityEngine.Camera.main.GetComponent<Grayscale>().enabled = true;
			GameUtils.playSound(deathBGM, this.GetComponent<AudioSource>());
		}
		UnityEngine.Camera.main.GetComponent<ColorCorrectionCurves>().enabled = true;
		yield return new WaitForSeconds(1.2f);
		playWinSound(win);
		Time.timeScale = 1f;
		singlePlayerDeathPanel.SetActive(true);
		UnityEngine.Camera.main.GetComponent<Grayscale>().enabled = false;
		UnityEngine.Camera.main.GetComponent<ColorCorrectionCurves>().enabled = false;
		yield return null;
	}

	public void playWinSound(bool win){
		if (win) {
			GameUtils.playSound(winMusic, GetComponent<AudioSource>());
		}
		else {
			GameUtils.playSound(loseMusic, GetComponent<AudioSource>());
		}
	}

	public void stopWinSound(){
		// Stops whatever clip this AudioSource is playing: win, lose, death or bonus music alike.
		GetComponent<AudioSource>().Stop();
	}

	public void showRoundEnding(Dictionary<string, string> names, Dictionary<string, int> kills, Dictionary<string, int> deaths){
		// Stops every coroutine on this component, which ends a running respawn countdown and also
		// any kill popup or XP count-up where it stands.
		StopAllCoroutines();
		RoundEndExitButton.gameObject.SetActive(true);
		respawnCountdown.gameObject.SetActive (false);
		foreach (GameObject item in respawnListItems){
			item.SetActive (false);
		}
		// At most five rows are shown, and never more than respawnListItems.Length.
		int num = names.Count;
		if (num > 5){
			num = 5;
		}
		Dictionary<string,int> kdr = new Dictionary<string,int>();
		string[] names2 = names.Keys.ToArray();
		for (int i = 0; i < names2.Length; i++) {
			// The score is kills minus deaths, for example 7 kills and 3 deaths give 4, and it can
			// be negative. Every key of names must exist in kills and deaths, or the lookup throws
			// a KeyNotFoundException.
			int kd = kills[names2[i]] - deaths[names2[i]];
			kdr.Add(names2[i], kd);
		}

		// Sorted highest score first; OrderByDescending is stable, so tied players keep their
		// original relative order.
		var sortedDict = kdr.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

		int j = 0;
		foreach (string n in sortedDict.Keys){
			if (j >= num || j >= respawnListItems.Length){
				break;
			}
			respawnListItems[j].SetActive(true);
			respawnListItemName[j].text = GameManager.GetUsername(n);
			respawnListItemKills[j].text = kills[n].ToString();
			respawnListItemDeaths[j].text = deaths[n].ToString();
			respawnListItemTotal[j].text = sortedDict[n].ToString();
			j++;
		}
		
		respawnPanel.SetActive (true);
	}

	/// <summary>
	/// Fills the same top-five scoreboard as showRoundEnding, but shows the countdown and hides the
	/// exit button. Unlike showRoundEnding, it leaves other coroutines running.
	/// </summary>
	public void showRespawningPanel(float respawnCount, Dictionary<string, string> names, Dictionary<string, int> kills, Dictionary<string, int> deaths){
		RoundEndExitButton.gameObject.SetActive(false);
		respawnCountdown.gameObject.SetActive (true);
		StartCoroutine (BeginRespawnCountdown(respawnCount));
		foreach (GameObject item in respawnListItems){
			item.SetActive (false);
		}
		int num = names.Count;
		if (num > 5){
			num = 5;
		}
		Dictionary<string,int> kdr = new Dictionary<string,int>();
		string[] names2 = names.Keys.ToArray();
		for (int i = 0; i < names2.Length; i++) {
			int kd = kills[names2[i]] - deaths[names2[i]];
			kdr.Add(names2[i], kd);
		}
		
		var sortedDict = kdr.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
		
		int j = 0;
		foreach (string n in sortedDict.Keys){
			if (j >= num || j >= respawnListItems.Length){
				break;
			}
			respawnListItems[j].SetActive(true);
			respawnListItemName[j].text = GameManager.GetUsername(n);
			respawnListItemKills[j].text = kills[n].ToString();
			respawnListItemDeaths[j].text = deaths[n].ToString();
			respawnListItemTotal[j].text = sortedDict[n].ToString();
			j++;
		}

		respawnPanel.SetActive(true);
	}

	//hide respawning panel
	public void hideRespawningPanel(){
		respawnPanel.SetActive(false);
	}

	//call this when player begins to reload
	public void startReload(){
		reloadRotator.enabled = true;
	}

	//call this when player finishes to reload
	public void finishReload(){
		reloadRotator.enabled = false;
	}

	//update experience with specified type
	public void setXP(int newXP, int addedXP, GameManager.killType killType){
		// The total is always updated; the popup only appears for a kill type other than NONE.
		experienceText.text = newXP.ToString() + "";
		if (killType == GameManager.killType.NONE) {
			return;
		}
		killTypeXP.text = "+" + addedXP.ToString();
		killTypeText.text = GetKillTypeName(killType);
		// Restarting the popup by name resets it, so a second kill during a fade begins the
		// fade-in again from alpha 0.
		StopCoroutine("showKillTypePopup");
		StartCoroutine ("showKillTypePopup");
	}

	//update experience with specified player name
	public void setXP(int newXP, int addedXP, string victimName){
		experienceText.text = newXP.ToString() + "";
		// A null or empty victim name updates only the XP total.
		if (victimName == null || victimName == string.Empty) {
			return;
		}
		killTypeXP.text = "+" + addedXP.ToString();
		killTypeText.text = victimName;
		StopCoroutine("showKillTypePopup");
		StartCoroutine ("showKillTypePopup");
	}

	/// <summary>
	/// NONE and any value not listed give an empty string.
	/// </summary>
	public string GetKillTypeName(GameManager.killType killType){
		switch (killType) {
		case GameManager.killType.NONE:
			return string.Empty;
		case GameManager.killType.NORMALKILL:
			return "Normal Kill";
		case GameManager.killType.CLOSEKILL:
			return "Close Kill!!!";
		case GameManager.killType.FARKILL:
			return "Long Distance Kill";
		case GameManager.killType.MELEEKILL:
			return "Melee Kill";
		case GameManager.killType.EXPLOSIONKILL:
			return "Explosive Kill";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Fades in, holds for killTypeStayTime seconds, then fades out. Each fade lasts about 1 /
	/// killTypeFadeSpeed scaled seconds, so 1 second at the default of 1. The speed must be
	/// positive for both loops to end.
	/// </summary>
	private IEnumerator showKillTypePopup(){
		//fade in
		CanvasGroup canvasGroup = killTypePanel.GetComponent<CanvasGroup>();
		killTypePanel.gameObject.SetActive(true);
		canvasGroup.alpha = 0;
		while (canvasGroup.alpha < 1) {
			canvasGroup.alpha += Time.deltaTime * killTypeFadeSpeed;
			yield return null;
		}
		//wait
		yield return new WaitForSeconds(killTypeStayTime);
		//fade out
		while (canvasGroup.alpha > 0) {
			canvasGroup.alpha -= Time.deltaTime * killTypeFadeSpeed;
			yield return null;
		}
		killTypePanel.gameObject.SetActive(false);
		yield return null;
	}

	public void setThrowableAmmo(int ammo){
		throwableAmmo.text = ammo.ToString ();
	}

	//update the ui with correct ammo amount
	public void setAmmo(int ammo){
		remainingAmmo.text = ammo.ToString ();
	}

	//update the ui with correct mags amount
	public void setMags(int mags){
		remainingMags.text = mags.ToString ();
	}

	//set gun icon
	public void setGunIcon(Sprite newIcon){
		gunSprite.sprite = newIcon;
	}

	public void setSecondaryGunIcon(Sprite newIcon){
		secondaryGunSprite.sprite = newIcon;
	}

	//update health bar
	public void setHealth(int health, int maxHealth){
		healthBar.UpdateValue(health, maxHealth);
	}
}
