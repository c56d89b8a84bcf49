/*
 * Runs the in-game interface: Awake finds every overlay screen, HUD element and camera by fixed
 * scene object names, wires button events to handlers, and lays out the HUD from the resolution
 * bounds. An overlay is opened through HideAllScreens and then ZoomInScreen, and closed through
 * ZoomOutScreen, whose iTween completion calls a finishing method that resumes, restarts or loads
 * the next level on MainGame. Screen buttons are BoxCollider2D colliders, switched off while a
 * screen zooms and switched back on by ZoomInFinished. Update counts up score, gold and stars on
 * the level-complete screen, lets a click skip the opening camera pan, and moves a swipe effect
 * over the ice plane while the mouse is held. Music, sound effects and their settings toggles go
 * through SettingsManager and one AudioSource.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameGUI : MonoBehaviour
{
	/**PUBLIC VARIABLES**/
	public Sprite roundGrey;
	public Sprite roundGreen;
	/// <summary>
	/// Prefab that PlayMusic instantiates under the name "GameBackgroundMusic"; StopMusic and
	/// PlayMusic both find the live copy by that name, so the name must stay in step with those
	/// lookups.
	/// </summary>
	public GameObject gameBackgroundMusic;
	/// <summary>
	/// Prefab that Update instantiates at the mouse's ice position when the button goes down, and
	/// destroys when it is released.
	/// </summary>
	public GameObject swipeEffect;
	/// <summary>
	/// Prefab instantiated when the last star animation finishes; the copy is destroyed when the
	/// score count-up reaches its target or when HideAllScreens runs.
	/// </summary>
	public GameObject StarSoundEffect;
	/// <summary>
	/// Each clip below is null-checked before PlayOneShot, so an unassigned clip is skipped without
	/// error.
	/// </summary>
	public AudioClip collectGoldSFX;
	public AudioClip star1SFX;
	public AudioClip star2SFX;
	public AudioClip star3SFX;
	public AudioClip star4SFX;
	public AudioClip winSFX;
	public AudioClip loseSFX;
	public AudioClip bombExposionFX;
	
	/**PRIVATE VARIABLES**/
	private AudioSource audioSource;
	/// <summary>
	/// The live copy of StarSoundEffect, or null; kept so it can be destroyed when counting ends or
	/// screens close.
	/// </summary>
	private GameObject currentStarSoundEffect;
	
	private MainGame mainGameScript;
	private MainCameraScript mainCameraScript;
	private ResolutionManager resolutionManager;
	private SettingsManager settingsManager;
	private AdManager adManager;
	
	//Camera Stuff
	private GameObject mainGameCamera;
	private Camera minimapCamera;
	/// <summary>
	/// Set by a first click on the minimap strip in CheckMinimapTouch and cleared on release; it
	/// separates a first press from a drag.
	/// </summary>
	private bool isMinimapZoomed;
	/// <summary>
	/// Captured in Awake before any zoom, and restored whenever the minimap is unzoomed.
	/// </summary>
	private Vector3 originalMinimapPosition;
	
	//GUI Stuff
	[HideInInspector]
	private Camera guiCamera;
	private GameObject scoreGuiText;
	private GameObject highScoreGuiText;
	private GameObject aimStrength;
	private GameObject aimStrengthMetre;
	private SpriteRenderer scrubMetre;
	/// <summary>
	/// Captured in Awake so each ShowRound call starts the banner from the same place, even if an
	/// earlier slide was cut short.
	/// </summary>
	private Vector3 roundBannerPosition;
	private GameObject roundBanner;
	private GameObject scoreGUI;
	private GameObject uiScore;
	private GameObject broomTypeGUI;
	
	private GameObject waitingScreen;
	private GameObject rageQuitScreen;
	private GameObject endGameScreen;
	
	private TextMesh levelCompleteScoreText;
	private TextMesh levelCompleteGoldText;
	private TextMesh levelCompleteHighscoreText;
	
	private GameObject loseScreen;
	private GameObject pauseScreen;
	private GameObject levelCompleteScreen;
	private GameObject hitBombScreen;
	private GameObject pauseOptionsScreen;
	
	private GameObject starEffect;
	/// <summary>
	/// Star n (0 to 3) is revealed when the counted star total reaches n + 1; its renderer's
	/// enabled flag marks it as already shown.
	/// </summary>
	private GameObject[] levelCompleteStars = new GameObject[4];
	/// <summary>
	/// One mask sits under the GUI camera and one under the 3D UI; FadeBack always switches both
	/// together.
	/// </summary>
	private GameObject[] backMasks = new GameObject[2];
	private Camera overheadCamera;
	
	public GUIStyle customButton;
	
	/// <summary>
	/// True from StartPanCamera until PanFinished or SkipPanning; while set, Update treats a click
	/// as a skip request instead of aiming.
	/// </summary>
	private bool isPanning;
	/// <summary>
	/// Becomes true only after the mouse has been released during a pan, so a button still held
	/// from before the pan does not skip it at once.
	/// </summary>
	private bool isInputReady;
	/// <summary>
	/// The currentGUI values are what the level-complete screen shows; Update raises them toward
	/// MainGame's score, gold and the stars value, and the IncDelta fields hold frame time gathered
	/// between steps.
	/// </summary>
	private uint currentGUIScore;
	private int currentGUIGold;
	private float currentGUIGoldIncDelta;
	private int stars;
	private int currentGUIStars;
	private float currentGUIStarsIncDelta;
	/// <summary>
	/// Holds score and gold counting back until the last star's animation finishes; stars are
	/// counted regardless.
	/// </summary>
	private bool goldCounting;
	internal bool IsPanning {
		get {
			return this.isPanning;
		}
	}
	
	internal bool IsInputReady {
		get {
			return this.isInputReady;
		}
	}
	
	
	[HideInInspector]
	private MultiplayerManager multiplayerManager;
	private GameObject time;
	private GameObject timeText;
	internal GameObject TimeText {
		get {
			return this.timeText;
		}
		set {
			timeText = value;
		}
	}
	
	/// <summary>
	/// StartPanCamera snaps the camera here before tweening it to MainGame.TargetCameraPosition.
	/// </summary>
	private Vector3 startCameraPosition = new Vector3(7,2,0);
	

	private GameObject tutorial1Screen;
	private GameObject tutorial2Screen;
	private GameObject tutorial3Screen;
	private GameObject tutorial4Screen;
	private GameObject tutorial5Screen;
	private GameObject tutorial6Screen;
	
	private GameObject swipeEffectObject;
	public GameObject RageQuitScreen {
		get {
			return rageQuitScreen;
		}
	}
	
	/// <summary>
	/// Stored by ShowTutorialScreen; ResumeFinished calls it and then clears it, so it runs at most
	/// once for the screen it was given with.
	/// </summary>
	private System.Action tutorialCallBack;

	/***Awake***/
	void Awake()
	{
		//Initialize private variables
		this.resolutionManager = Singleton<ResolutionManager>.Instance;
		this.settingsManager = Singleton<SettingsManager>.Instance;
		this.multiplayerManager = Singleton<MultiplayerManager>.Instance;
		this.adManager = Singleton<AdManager>.Instance;
		
		audioSource = GetComponent<AudioSource>();	
		audioSource.mute = !this.settingsManager.IsSFXOn;
		// Every lookup below goes by object name; if a name is missing, FindChild gives null and
		// the following member access throws, so renaming scene objects breaks Awake.
		this.mainGameScript = GameObject.Find("Scripts").GetComponent<MainGame>();
		this.mainGameCamera = GameObject.Find("Main Game Camera");

		GameObject ui3D = GameObject.Find("3D UI");
		this.overheadCamera = ui3D.transform.FindChild("OverheadCamera").camera;
		GameObject guiCameraGameObject = GameObject.Find("GUI Camera");
		
		this.guiCamera = guiCameraGameObject.transform.FindChild("Camera").camera;
		this.mainCameraScript = guiCameraGameObject.transform.FindChild("Camera").GetComponent<MainCameraScript>();
		this.aimStrength = guiCameraGameObject.transform.FindChild("AimStrength").gameObject;
		this.aimStrengthMetre = this.aimStrength.transform.FindChild("aimstrength_metre").gameObject;
		this.hitBombScreen = guiCameraGameObject.transform.FindChild("HitBombScreen").gameObject;
		this.levelCompleteScreen = guiCameraGameObject.transform.FindChild("LevelCompleteScreen").gameObject;
		this.loseScreen = guiCameraGameObject.transform.FindChild("LoseScreen").gameObject;
		this.pauseOptionsScreen = guiCameraGameObject.transform.FindChild("PauseOptionsScreen").gameObject;
		this.pauseScreen = guiCameraGameObject.transform.FindChild("PauseScreen").gameObject;
		this.roundBanner = guiCameraGameObject.transform.FindChild("RoundBanner").gameObject;
		this.roundBannerPosition = this.roundBanner.transform.localPosition;
		this.waitingScreen = guiCameraGameObject.transform.FindChild("WaitingForPlayer").gameObject;
		this.rageQuitScreen = guiCameraGameObject.transform.FindChild("PlayerRageQuit").gameObject;
		// The rage-quit screen's button ends the tournament with the current score.
		guiCameraGameObject.transform.FindChild("PlayerRageQuit").GetComponent<ButtonScript>().ButtonPressEvent += FinishTournament;
		this.scoreGUI = guiCameraGameObject.transform.FindChild("ScoreGUI").gameObject;
		this.scoreGuiText = this.scoreGUI.transform.FindChild("UIScoreText").gameObject;
		this.highScoreGuiText = this.scoreGUI.transform.FindChild("UIHighScoreText").gameObject;
		this.tutorial1Screen = guiCameraGameObject.transform.FindChild("Tutorial1").gameObject;
		// Each tutorial resume button carries its screen number in ButtonPressEventArgs, so the
		// single TutorialResume handler can switch on args.N to know which screen to close.
		this.tutorial1Screen.transform.FindChild("tutorial_resume_button").GetComponent<ButtonScript>().EventArgs = new ButtonPressEventArgs(1);
		this.tutorial1Screen.transform.FindChild("tutorial_resume_button").GetComponent<ButtonScript>().ButtonPressEvent += TutorialResume;
		this.tutorial2Screen = guiCameraGameObject.transform.FindChild("Tutorial2").gameObject;
		this.tutorial2Screen.transform.FindChild("tutorial_resume_button").GetComponent<ButtonScript>().EventArgs = new ButtonPressEventArgs(2);
		this.tutorial2Screen.transform.FindChild("tutorial_resume_button").GetComponent<ButtonScript>().ButtonPressEvent += TutorialResume;
		this.tutorial3Screen = guiCameraGameObject.transform.FindChild("Tutorial3").gameObject;
		this.tutorial3Screen.transform.FindChild("tutorial_resume_button").GetComponent<ButtonScript>().EventArgs = new ButtonPressEventArgs(3);
		this.tutorial3Screen.transform.FindChild("tutorial_resume_button").GetComponent<ButtonScript>().ButtonPressEvent += TutorialResume;
		this.tutorial4Screen = guiCameraGameObject.transform.FindChild("Tutorial4").gameObject;
		this.tutorial4Screen.transform.FindChild("tutorial_resume_button").GetComponent<ButtonScript>().EventArgs = new ButtonPressEventArgs(4);
		this.tutorial4Screen.transform.FindChild("tutorial_resume_button").GetComponent<ButtonScript>().ButtonPressEvent += TutorialResume;
		this.tutorial5Screen = guiCameraGameObject.transform.FindChild("Tutorial5").gameObject;
		this.tutorial5Screen.transform.FindChild("tutorial_resume_button").GetComponent<ButtonScript>().EventArgs = new ButtonPressEventArgs(5);
		this.tutorial5Screen.transform.FindChild("tutorial_resume_button").GetComponent<ButtonScript>().ButtonPressEvent += TutorialResume;
		this.tutorial6Screen = guiCameraGameObject.transform.FindChild("Tutorial6").gameObject;
		this.tutorial6Screen.transform.FindChild("tutorial_resume_button").GetComponent<ButtonScript>().EventArgs = new ButtonPressEventArgs(6);
		this.tutorial6Screen.transform.FindChild("tutorial_resume_button").GetComponent<ButtonScript>().ButtonPressEvent += TutorialResume;
		this.endGameScreen = guiCameraGameObject.transform.FindChild("EndGameScreen").gameObject;
		// Quit also serves the pause, lose, hit-bomb and level-complete quit buttons wired below.
		this.endGameScreen.transform.FindChild("endgame_resume_button").GetComponent<ButtonScript>().ButtonPressEvent += Quit;
		this.uiScore = guiCameraGameObject.transform.FindChild("UIScore").gameObject;
		this.scrubMetre = uiScore.transform.FindChild("scrub_metre").GetComponent<SpriteRenderer>();
		this.broomTypeGUI = uiScore.transform.FindChild("broom_type").gameObject;
		this.time = uiScore.transform.FindChild("Time").gameObject;
		this.timeText = this.time.transform.FindChild("TimeText").gameObject;
		this.starEffect = this.levelCompleteScreen.transform.FindChild("level_complete_star_effect").gameObject;
		this.levelCompleteStars[0] = this.levelCompleteScreen.transform.FindChild("level_complete_star_1").gameObject;
		this.levelCompleteStars[1] = this.levelCompleteScreen.transform.FindChild("level_complete_star_2").gameObject;
		this.levelCompleteStars[2] = this.levelCompleteScreen.transform.FindChild("level_complete_star_3").gameObject;
		this.levelCompleteStars[3] = this.levelCompleteScreen.transform.FindChild("level_complete_star_4").gameObject;
		this.levelCompleteScoreText = this.levelCompleteScreen.transform.FindChild("levelcomplete_score_text").GetComponent<TextMesh>();
		this.levelCompleteGoldText = this.levelCompleteScreen.transform.FindChild("levelcomplete_gold_text").GetComponent<TextMesh>();
		this.levelCompleteHighscoreText = this.levelCompleteScreen.transform.FindChild("levelcomplete_highscore_text").GetComponent<TextMesh>();
		
		//Add Button Event Handlers
		this.uiScore.transform.FindChild("pause_button").GetComponent<ButtonScript>().ButtonPressEvent += ShowPauseScreen;
		this.pauseScreen.transform.FindChild("pause_resume_button").GetComponent<ButtonScript>().ButtonPressEvent += Resume;
		this.pauseScreen.transform.FindChild("pause_restart_button").GetComponent<ButtonScript>().ButtonPressEvent += PauseRestart;
		this.pauseScreen.transform.FindChild("pause_options_button").GetComponent<ButtonScript>().ButtonPressEvent += ShowPauseOptionsScreen;
		this.pauseScreen.transform.FindChild("pause_quit_button").GetComponent<ButtonScript>().ButtonPressEvent += Quit;
		
		this.pauseOptionsScreen.transform.FindChild("pauseoptions_music_button").GetComponent<ButtonScript>().ButtonPressEvent += ToggleMusic;
		this.pauseOptionsScreen.transform.FindChild("pauseoptions_sound_button").GetComponent<ButtonScript>().ButtonPressEvent += ToggleSFX;
		// The options screen's menu button goes back through ShowPauseScreen, whose HideAllScreens
		// call removes the options screen.
		this.pauseOptionsScreen.transform.FindChild("pauseoptions_menu_button").GetComponent<ButtonScript>().ButtonPressEvent += ShowPauseScreen;
		
		this.loseScreen.transform.FindChild("lose_restart_button").GetComponent<ButtonScript>().ButtonPressEvent += LoseRestart;
		this.loseScreen.transform.FindChild("lose_quit_button").GetComponent<ButtonScript>().ButtonPressEvent += Quit;
		
		this.hitBombScreen.transform.FindChild("hitbomb_restart_button").GetComponent<ButtonScript>().ButtonPressEvent += HitBombRestart;
		this.hitBombScreen.transform.FindChild("hitbomb_quit_button").GetComponent<ButtonScript>().ButtonPressEvent += Quit;

		// The next button goes through LoadNextLevel, which ends in LoadNextFinished and may show
		// the end-game screen instead of a new level.
		this.levelCompleteScreen.transform.FindChild("levelcomplete_next_button").GetComponent<ButtonScript>().ButtonPressEvent += LoadNextLevel;
		this.levelCompleteScreen.transform.FindChild("levelcomplete_restart_button").GetComponent<ButtonScript>().ButtonPressEvent += WinRestart;

		this.levelCompleteScreen.transform.FindChild("levelcomplete_quit_button").GetComponent<ButtonScript>().ButtonPressEvent += Quit;
		
		this.backMasks[0] = guiCameraGameObject.transform.FindChild("back_mask_0").gameObject;
		this.backMasks[1] = ui3D.transform.FindChild("back_mask_1").gameObject;
		
		//Set initial active pages for GUI
		this.loseScreen.SetActive(false);
		this.pauseScreen.SetActive(false);
		this.levelCompleteScreen.SetActive(false);
		this.hitBombScreen.SetActive(false);
		this.pauseOptionsScreen.SetActive(false);
		
		this.isMinimapZoomed = false;
		this.originalMinimapPosition = overheadCamera.transform.localPosition;
		
		//Set initial power to add gradient so that there is no red showing
		this.SetAimStrengthGradient(1f);
		
		// Masks start hidden so the level is not dimmed before any overlay appears.
		this.FadeBack(false);
	
		//Do adjustments for negative space
		float screenLeft = resolutionManager.Left;
		float screenRight = resolutionManager.Right;
		float screenWidth = resolutionManager.Width;
		float screenTop = resolutionManager.Top;
		float aimStrengthWidth = this.aimStrength.transform.FindChild("aimstrength_gui").gameObject.renderer.bounds.size.x;
		float scoreGUIWidth = this.scoreGUI.transform.FindChild("score_gui").renderer.bounds.size.x;
		// localPosition is a centre, so half the width is added; the score box sits right after
		// the aim-strength box. Example: Left -5, Width 10, aim width 1 and score width 2 give
		// aimStrengthX = -5 + 0.85 + 0.5 = -3.65 and scoreGUIX = -5 + 0.85 + 1 + 1 = -2.15.
		float aimStrengthX = screenLeft + screenWidth * 0.085f + aimStrengthWidth * 0.5f;
		float scoreGUIX = screenLeft + screenWidth * 0.085f + aimStrengthWidth + scoreGUIWidth * 0.5f;
		this.aimStrength.transform.localPosition = new Vector3(aimStrengthX,0,1);
		this.scoreGUI.transform.localPosition = new Vector3(scoreGUIX,screenTop-0.55f,1);
		// The score HUD is anchored to the top-right corner by fixed offsets rather than by its
		// measured width.
		this.uiScore.transform.localPosition = new Vector3(screenRight-0.95f,screenTop-0.68f,1);

			
		// Shows the broom multiplier chosen in ItemManager before the first round.
		this.SetBroomType();
		this.isPanning = false;
		this.isInputReady = false;
		this.goldCounting = false;
	}
	
	void Start()
	{
		// In single player every renderer under Time, children included, is hidden; in multiplayer
		// only SpriteRenderers on the Time object itself are switched on, and its children keep
		// whatever state they had.
		if(!multiplayerManager.IsInMultiplayerGame)
		{
			foreach(Renderer render in time.GetComponentsInChildren<Renderer>())
			{
				render.enabled = false;
			}
		}
		else
		{
			foreach(SpriteRenderer render in time.GetComponents<SpriteRenderer>())
			{
				render.enabled = true;
			}
		}
	}
	
	internal void BeginRound()
	{
		// Music starts only when the setting is on; sound effects are muted separately through the
		// AudioSource.
		if(settingsManager.IsMusicOn)
		{
			PlayMusic();	
		}
	}
	
	internal void PlayCollectGoldSFX()
	{
		if(collectGoldSFX != null)
		{
			audioSource.PlayOneShot(collectGoldSFX);
		}	
	}
		
	
	/// <summary>
	/// Destroys any "BackgroundMusic" object, then creates the game music only if no copy exists,
	/// so repeated calls each round or from the toggle never stack players; DontDestroyOnLoad keeps
	/// it playing across level loads.
	/// </summary>
	private void PlayMusic()
	{
		GameObject backgroundMusic = GameObject.Find("BackgroundMusic");
		if(backgroundMusic != null)
		{
			Destroy(backgroundMusic);
		}
		
		GameObject gameMusic = GameObject.Find("GameBackgroundMusic");
		if(gameMusic == null)
		{
			gameMusic = (GameObject)Instantiate(gameBackgroundMusic);
			gameMusic.name="GameBackgroundMusic";
			DontDestroyOnLoad(gameMusic);
		}
	}
	/// <summary>
	/// Removes the music object by name; a later PlayMusic call creates a fresh copy that starts
	/// from the beginning.
	/// </summary>
	private void StopMusic()
	{
		GameObject gameMusic = GameObject.Find("GameBackgroundMusic");
		if(gameMusic != null)
		{
			Destroy(gameMusic);	
		}
	}
	
	/// <summary>
	/// isPanning is set before the tween starts so Update's skip handling is active for the whole
	/// pan.
	/// </summary>
	internal void StartPanCamera()
	{
		this.isPanning = true;
		this.mainGameCamera.transform.localPosition = this.startCameraPosition;
		StartCoroutine(PanCamera());
	}
	
	/// <summary>
	/// Stops any running tween on the camera and waits 0.1 s before the new one, then waits 1 s and
	/// moves over 4 s, so a full pan takes about 5.1 s; iTween calls PanFinished by name on this
	/// object at the end.
	/// </summary>
	private IEnumerator PanCamera()
	{
		iTween.Stop(mainGameCamera);
		yield return new WaitForSeconds(.1f);
		iTween.MoveTo(mainGameCamera,iTween.Hash(
			"delay",1.0f,"position",mainGameScript.TargetCameraPosition,
			"time",4.0f,"easetype",iTween.EaseType.easeInOutQuad,"onComplete","PanFinished",
			"onCompleteTarget",this.gameObject));
	}
	
	/// <summary>
	/// Snaps the camera and clears isPanning at once; RunSkipPanning then stops the pan tween, so
	/// its PanFinished callback does not fire, and holds the camera at the target with a short
	/// tween.
	/// </summary>
	internal void SkipPanning()
	{
		this.mainGameCamera.transform.localPosition = this.mainGameScript.TargetCameraPosition;
		this.isPanning = false;
		StartCoroutine(RunSkipPanning());
	}
	
	internal IEnumerator RunSkipPanning()
	{
		iTween.Stop(mainGameCamera);
		yield return new WaitForSeconds(.1f);
		iTween.MoveTo(mainGameCamera,iTween.Hash("position",this.mainGameScript.TargetCameraPosition,"time",.1f,"easetype",iTween.EaseType.linear));
	}
	
	/// <summary>
	/// Private but reached by name through iTween's onComplete, so renaming it silently stops
	/// isPanning from being cleared.
	/// </summary>
	private void PanFinished()
	{
		this.isPanning = false;
	}
	
	/// <summary>
	/// Each restart handler first disables the screen's colliders so a second press during the 0.5
	/// s zoom-out cannot start another transition; RestartFinished runs when the zoom completes.
	/// </summary>
	private void HitBombRestart(System.Object sender, ButtonPressEventArgs args)
	{
		this.SetScreenButtonsEnabled(this.hitBombScreen,false);
		StartCoroutine(ZoomOutScreen(hitBombScreen,false,new System.Action(this.RestartFinished)));
	}
	
	private void PauseRestart(System.Object sender, ButtonPressEventArgs args)
	{
		this.SetScreenButtonsEnabled(this.pauseScreen,false);
		StartCoroutine(ZoomOutScreen(pauseScreen,false,new System.Action(this.RestartFinished)));
	}
	
	private void LoseRestart(System.Object sender, ButtonPressEventArgs args)
	{
		this.SetScreenButtonsEnabled(this.loseScreen,false);
		StartCoroutine(ZoomOutScreen(loseScreen,false,new System.Action(this.RestartFinished)));
	}
	
	/// <summary>
	/// The interstitial check runs before the screen closes, so the ad appears while the restart is
	/// under way.
	/// </summary>
	private void WinRestart(System.Object sender, ButtonPressEventArgs args)
	{
		if(Singleton<SettingsManager>.Instance.CheckShowAd())
		{
			this.adManager.DisplayInterstitial();
		}
			
		this.SetScreenButtonsEnabled(this.levelCompleteScreen,false);
		StartCoroutine(ZoomOutScreen(levelCompleteScreen,false,new System.Action(this.RestartFinished)));
	}
	
	private void WinLoadNext(System.Object sender, ButtonPressEventArgs args)
	{
		this.SetScreenButtonsEnabled(this.levelCompleteScreen,false);
		StartCoroutine(ZoomOutScreen(levelCompleteScreen,false,new System.Action(this.RestartFinished)));
	}
	
	private void LoadNextLevel(System.Object sender, ButtonPressEventArgs args)
	{
		if(Singleton<SettingsManager>.Instance.CheckShowAd())
		{
			this.adManager.DisplayInterstitial();
		}
		
		this.SetScreenButtonsEnabled(this.levelCompleteScreen,false);
		StartCoroutine(ZoomOutScreen(levelCompleteScreen,false,new System.Action(this.LoadNextFinished)));
	}
	
	/// <summary>
	/// In multiplayer the manager is told about the quit before MainGame quits.
	/// </summary>
	private void Quit(System.Object sender, ButtonPressEventArgs args)
	{
		if(multiplayerManager.IsInMultiplayerGame)
		{
			multiplayerManager.RageQuit();
		}
		
		mainGameScript.Quit();
	}
	
	internal void Resume(System.Object sender, ButtonPressEventArgs args)
	{
		this.SetScreenButtonsEnabled(pauseScreen,false);
		// ResumeFinished runs after the zoom-out and clears the overlay, restores the HUD buttons
		// and resumes.
		StartCoroutine(ZoomOutScreen(pauseScreen,false,new System.Action(this.ResumeFinished)));
	}
	
	/// <summary>
	/// Shared by all six tutorial resume buttons; an N outside 1 to 6 does nothing and leaves the
	/// screen up.
	/// </summary>
	private void TutorialResume(System.Object sender, ButtonPressEventArgs args)
	{
		switch(args.N)
		{
			case 1:
			this.SetScreenButtonsEnabled(tutorial1Screen,false);
			StartCoroutine(ZoomOutScreen(tutorial1Screen,false,new System.Action(this.ResumeFinished)));
				break;
			case 2:
			this.SetScreenButtonsEnabled(tutorial2Screen,false);
			StartCoroutine(ZoomOutScreen(tutorial2Screen,false,new System.Action(this.ResumeFinished)));
				break;
			case 3:
			this.SetScreenButtonsEnabled(tutorial3Screen,false);
			StartCoroutine(ZoomOutScreen(tutorial3Screen,false,new System.Action(this.ResumeFinished)));
				break;
			case 4:
			this.SetScreenButtonsEnabled(tutorial4Screen,false);
			StartCoroutine(ZoomOutScreen(tutorial4Screen,false,new System.Action(this.ResumeFinished)));
				break;
			case 5:
			this.SetScreenButtonsEnabled(tutorial5Screen,false);
			StartCoroutine(ZoomOutScreen(tutorial5Screen,false,new System.Action(this.ResumeFinished)));
				break;
			case 6:
			this.SetScreenButtonsEnabled(tutorial6Screen,false);
			StartCoroutine(ZoomOutScreen(tutorial6Screen,false,new System.Action(this.ResumeFinished)));
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// HideAllScreens(true, ...) keeps the background mask, and SetSettingsButtons makes the
	/// buttons match the stored settings before the screen zooms in and pauses.
	/// </summary>
	internal void ShowPauseOptionsScreen(System.Object sender, ButtonPressEventArgs args){
		this.HideAllScreens(true,false,false);
		this.pauseOptionsScreen.SetActive(true);
		this.SetSettingsButtons();
		StartCoroutine(ZoomInScreen(this.pauseOptionsScreen,true));
	}
	
	internal void FinishTournament(System.Object sender, ButtonPressEventArgs args)
	{
		// Sends MainGame's current score as the final tournament result.
		multiplayerManager.FinishTournament(mainGameScript.Score);
	}
	
	/// <summary>
	/// Flips the stored setting, starts or stops the music to match, shows the default button face
	/// for on and the toggled face for off, and saves.
	/// </summary>
	private void ToggleMusic(System.Object sender, ButtonPressEventArgs args)
	{
		this.settingsManager.IsMusicOn = !this.settingsManager.IsMusicOn;
		
		if(this.settingsManager.IsMusicOn)
		{
			this.pauseOptionsScreen.transform.FindChild("pauseoptions_music_button").GetComponent<ButtonScript>().ButtonStatus = ButtonStatus.BUTTONSTATUS_BUTTONDEFAULT;
			PlayMusic();
		}
		else
		{
			this.pauseOptionsScreen.transform.FindChild("pauseoptions_music_button").GetComponent<ButtonScript>().ButtonStatus = ButtonStatus.BUTTONSTATUS_BUTTONTOGGLED;
			StopMusic();
		}
		
		settingsManager.Save();
	}
	
	private void ToggleSFX(System.Object sender, ButtonPressEventArgs args)
	{
		this.settingsManager.IsSFXOn = !this.settingsManager.IsSFXOn;
		// Muting takes effect at once, but only on this AudioSource; music lives on its own object
		// and is handled by ToggleMusic.
		audioSource.mute = !this.settingsManager.IsSFXOn;
		
		if(this.settingsManager.IsSFXOn)
		{
			this.pauseOptionsScreen.transform.FindChild("pauseoptions_sound_button").GetComponent<ButtonScript>().ButtonStatus = ButtonStatus.BUTTONSTATUS_BUTTONDEFAULT;
		}
		else
		{
			this.pauseOptionsScreen.transform.FindChild("pauseoptions_sound_button").GetComponent<ButtonScript>().ButtonStatus = ButtonStatus.BUTTONSTATUS_BUTTONTOGGLED;
		}
		settingsManager.Save();
	}
	
	/// <summary>
	/// Hides every overlay, removes the mask, restores the HUD buttons and resumes before MainGame
	/// reloads the level.
	/// </summary>
	private void RestartFinished()
	{
		this.HideAllScreens(false,true,true);
		mainGameScript.LoadLevel(true);
	}

	private void LoadNextFinished()
	{
		// When LevelManager reports the last level done, the end-game screen is shown instead of
		// loading another level.
		if(mainGameScript.LevelManager.IsFinished()){
			this.ShowEndGameScreen(null,null);
		}
		else{
			this.HideAllScreens(false,true,true);
			mainGameScript.LoadNextLevel();
		}
	}
	
	internal void SetHighScoreGUI(int score)
	{
		this.highScoreGuiText.GetComponent<TextMesh>().text = score.ToString();
	}
	
	/// <summary>
	/// Only colliders found by GetComponentsInChildren's default search are changed, which leaves
	/// out inactive child objects.
	/// </summary>
	private void SetScreenButtonsEnabled(GameObject screen,bool isEnabled)
	{
		foreach(BoxCollider2D collider in screen.GetComponentsInChildren<BoxCollider2D>())
		{
			collider.enabled = isEnabled;
		}
	}
	
	/// <summary>
	/// Scale is set to zero before the 0.1 s wait so the screen does not show at full size. Resume
	/// comes before the WaitForSeconds, which runs on scaled time, and Pause only after the tween
	/// is started; the tween ignores time scale so it still runs after the pause.
	/// </summary>
	private IEnumerator ZoomInScreen(GameObject target,bool pause)
	{
		mainGameScript.Resume();
		target.transform.localScale = Vector3.zero;
		iTween.Stop(target);
		yield return new WaitForSeconds(.1f);
		// iTween passes the target back to ZoomInFinished, which turns the screen's colliders on
		// again.
		iTween.ScaleTo(target,iTween.Hash("ignoretimescale",true,"scale",Vector3.one,
			"time",.5f,"easetype",iTween.EaseType.easeInOutBack,"onComplete","ZoomInFinished",
			"oncompleteparams",target,"onCompleteTarget",this.gameObject));
		if(pause){
			mainGameScript.Pause();
		}
	}
	
	/// <summary>
	/// Same order as ZoomInScreen in reverse: the screen shrinks from full size to zero, and the
	/// callback rides along in oncompleteparams so ZoomOutFinished can run it when the tween ends.
	/// </summary>
	private IEnumerator ZoomOutScreen(GameObject target,bool pause,Action callback)
	{
		mainGameScript.Resume();
		target.transform.localScale=Vector3.one;
		iTween.Stop(target);
		// The tiny wait only defers the new tween past the iTween.Stop by at least a frame.
		yield return new WaitForSeconds(.00001f);
		iTween.ScaleTo(target,iTween.Hash("ignoretimescale",true,"scale",Vector3.zero,"time",.5f,
			"easetype",iTween.EaseType.easeInOutBack,"onComplete","ZoomOutFinished","oncompleteparams",callback,
			"onCompleteTarget",this.gameObject));
		if(pause){
			mainGameScript.Pause();
		}
	}
	
	/// <summary>
	/// All screen colliders are re-enabled first, then the pause screen's restart collider is
	/// turned off again in multiplayer, so restart stays unavailable there.
	/// </summary>
	private void ZoomInFinished(GameObject target)
	{
		if(target != null){
			this.SetScreenButtonsEnabled(target,true);
			if(target == this.pauseScreen && multiplayerManager.IsInMultiplayerGame)
			{
				this.pauseScreen.transform.FindChild("pause_restart_button").GetComponent<BoxCollider2D>().enabled = false;
			}
		}
	}
	
	private void ZoomOutFinished(System.Action callback)
	{
		// The callback has no null check; every caller in this class passes a non-null action.
		callback();
	}
	
	//Clicking a button in game pause screen
	private void ResumeFinished()
	{
		this.HideAllScreens(false,true,true);
		// The tutorial callback runs after the overlay is hidden and the game resumed, then is
		// cleared.
		if(this.tutorialCallBack != null)
		{
			this.tutorialCallBack();
			this.tutorialCallBack = null;
		}
	}
	
	
	/// <summary>
	/// fadeBack sets the mask, buttonEnabled sets the HUD colliders, and resume calls
	/// MainGame.Resume. Show methods pass (true, false, false) to keep the mask and lock the HUD;
	/// finishing methods pass (false, true, true) to return to play.
	/// </summary>
	internal void HideAllScreens(bool fadeBack,bool buttonEnabled,bool resume){
		this.FadeBack(fadeBack);
		this.loseScreen.SetActive(false);
		this.pauseScreen.SetActive(false);
		this.levelCompleteScreen.SetActive(false);
		this.hitBombScreen.SetActive(false);
		this.pauseOptionsScreen.SetActive(false);
		this.waitingScreen.SetActive(false);
		this.rageQuitScreen.SetActive(false);
		this.tutorial1Screen.SetActive(false);
		this.tutorial2Screen.SetActive(false);
		this.tutorial3Screen.SetActive(false);
		this.tutorial4Screen.SetActive(false);
		this.tutorial5Screen.SetActive(false);
		this.tutorial6Screen.SetActive(false);
		this.endGameScreen.SetActive(false);
		
		// Closing any screen also ends the star count-up sound.
		if(currentStarSoundEffect != null)
			Destroy(currentStarSoundEffect);
			
		this.SetButtonEnabled(buttonEnabled);
		if(resume){
			mainGameScript.Resume();
		}
	}
	
	/// <summary>
	/// Its arguments are ignored, which lets LoadNextFinished call it with nulls.
	/// </summary>
	internal void ShowEndGameScreen(System.Object sender, ButtonPressEventArgs args)
	{
		this.HideAllScreens(true,false,false);
		this.endGameScreen.SetActive(true);
		this.SetScreenButtonsEnabled(this.endGameScreen,false);
		StartCoroutine(ZoomInScreen(endGameScreen,true));
	}
	
	/// <summary>
	/// In single player the restart collider is switched on, all colliders are then turned off for
	/// the zoom, and the screen pauses the game once zoomed.
	/// </summary>
	internal void ShowPauseScreen(System.Object sender, ButtonPressEventArgs args)
	{
		this.HideAllScreens(true,false,false);
		this.pauseScreen.SetActive(true);
		if(multiplayerManager.IsInMultiplayerGame)
		{
			// In multiplayer the restart collider is turned off and the game is not paused. The
			// screen's other colliders come back on at the end of the zoom; ZoomInFinished keeps
			// this one off.
			this.pauseScreen.transform.FindChild("pause_restart_button").GetComponent<BoxCollider2D>().enabled = false;
			this.SetScreenButtonsEnabled(this.pauseScreen,false);
			StartCoroutine(ZoomInScreen(pauseScreen,false));
		}
		else
		{
			this.pauseScreen.transform.FindChild("pause_restart_button").GetComponent<BoxCollider2D>().enabled = true;
			this.SetScreenButtonsEnabled(this.pauseScreen,false);
			StartCoroutine(ZoomInScreen(pauseScreen,true));
		}
	}

	/// <summary>
	/// Texts start at "0", the stars are hidden and counters reset; Update takes over once the zoom
	/// tween finishes. With stars at 0 no star animation runs, goldCounting stays false and the
	/// score and gold texts stay at "0".
	/// </summary>
	internal void ShowWinScreen(uint score,int highscore,int gold,int stars)
	{
		this.StopMusic();
		
		if(winSFX != null)
			audioSource.PlayOneShot(winSFX);
		
		this.levelCompleteScoreText.text = "0";
		this.levelCompleteGoldText.text = "0";
		this.levelCompleteHighscoreText.text = highscore.ToString();
		
		this.HideAllScreens(true,false,false);
		this.SetScreenButtonsEnabled(this.levelCompleteScreen,false);
		this.levelCompleteScreen.SetActive(true);

		this.levelCompleteScreen.transform.localScale = Vector3.zero;
		StartCoroutine(ZoomInScreen(levelCompleteScreen,false));
		
		this.currentGUIScore = 0;
		this.currentGUIGold = 0;
		this.currentGUIGoldIncDelta=0;
		this.stars = stars;
		this.currentGUIStars = 0;
		this.currentGUIStarsIncDelta = 0;
		levelCompleteStars[0].renderer.enabled = false;
		levelCompleteStars[1].renderer.enabled = false;
		levelCompleteStars[2].renderer.enabled = false;
		levelCompleteStars[3].renderer.enabled = false;
		this.goldCounting = false;
	}
	
	/// <summary>
	/// Stops music, plays the lose clip and shows the hit-bomb screen without pausing the game.
	/// </summary>
	internal void ShowHitBombScreen()
	{		
		this.StopMusic();
		
		if(loseSFX != null)
			audioSource.PlayOneShot(loseSFX);
		
		this.HideAllScreens(true,false,false);
		this.SetScreenButtonsEnabled(this.hitBombScreen,false);
		this.hitBombScreen.SetActive(true);
		StartCoroutine(ZoomInScreen(hitBombScreen,false));
	}
	
	/// <summary>
	/// Plays the win clip but leaves the music running, unlike the win and lose screens.
	/// </summary>
	internal void ShowWaitingScreen()
	{
		if(winSFX != null)
			audioSource.PlayOneShot(winSFX);
		
		this.HideAllScreens(true,false,false);
		this.SetScreenButtonsEnabled(this.waitingScreen,false);
		this.waitingScreen.SetActive(true);
		StartCoroutine(ZoomInScreen(waitingScreen,false));
	}
	
	/// <summary>
	/// The callback is stored before the switch, so it runs when the tutorial is dismissed. A t
	/// outside 1 to 6 leaves every screen hidden and the mask on, with no screen shown to dismiss.
	/// </summary>
	internal void ShowTutorialScreen(int t,System.Action callback)
	{
		this.HideAllScreens(true,false,false);
		this.tutorialCallBack = callback;
		switch(t)
		{
			case 1:
				this.tutorial1Screen.SetActive(true);
				this.SetScreenButtonsEnabled(this.tutorial1Screen,false);
				StartCoroutine(ZoomInScreen(tutorial1Screen,true));
			break;
			case 2:
				this.tutorial2Screen.SetActive(true);
				this.SetScreenButtonsEnabled(this.tutorial2Screen,false);
				StartCoroutine(ZoomInScreen(tutorial2Screen,true));
			break;
			case 3:
				this.tutorial3Screen.SetActive(true);
				this.SetScreenButtonsEnabled(this.tutorial3Screen,false);
				StartCoroutine(ZoomInScreen(tutorial3Screen,true));
			break;
			case 4:
				this.tutorial4Screen.SetActive(true);
				this.SetScreenButtonsEnabled(this.tutorial4Screen,false);
				StartCoroutine(ZoomInScreen(tutorial4Screen,true));
			break;
			case 5:
				this.tutorial5Screen.SetActive(true);
				this.SetScreenButtonsEnabled(this.tutorial5Screen,false);
				StartCoroutine(ZoomInScreen(tutorial5Screen,true));
			break;
			case 6:
				this.tutorial6Screen.SetActive(true);
				this.SetScreenButtonsEnabled(this.tutorial6Screen,false);
				StartCoroutine(ZoomInScreen(tutorial6Screen,true));
			break;
			default:
			break;
		}
	}
	
	/// <summary>
	/// The screen's button was wired to FinishTournament in Awake.
	/// </summary>
	internal void ShowRageQuitScreen()
	{
		if(winSFX != null)
			audioSource.PlayOneShot(winSFX);
		
		this.HideAllScreens(true,false,false);
		this.SetScreenButtonsEnabled(this.rageQuitScreen,false);
		this.rageQuitScreen.SetActive(true);
		StartCoroutine(ZoomInScreen(rageQuitScreen,false));
	}
	
	internal void ShowLevelFailedScreen()
	{		
		this.StopMusic();
		
		if(loseSFX != null)
			audioSource.PlayOneShot(loseSFX);
		
		this.HideAllScreens(true,false,false);
		this.SetScreenButtonsEnabled(this.loseScreen,false);
		this.loseScreen.SetActive(true);
		StartCoroutine(ZoomInScreen(loseScreen,false));
	}
	
	/// <summary>
	/// The default face means on and the toggled face means off, as in ToggleMusic and ToggleSFX.
	/// </summary>
	private void SetSettingsButtons(){
		if(this.settingsManager.IsMusicOn)
		{
			this.pauseOptionsScreen.transform.FindChild("pauseoptions_music_button").GetComponent<ButtonScript>().ButtonStatus = ButtonStatus.BUTTONSTATUS_BUTTONDEFAULT;
		}
		else
		{
			this.pauseOptionsScreen.transform.FindChild("pauseoptions_music_button").GetComponent<ButtonScript>().ButtonStatus = ButtonStatus.BUTTONSTATUS_BUTTONTOGGLED;
		}
		
		if(this.settingsManager.IsSFXOn)
		{
			this.pauseOptionsScreen.transform.FindChild("pauseoptions_sound_button").GetComponent<ButtonScript>().ButtonStatus = ButtonStatus.BUTTONSTATUS_BUTTONDEFAULT;
		}
		else
		{
			this.pauseOptionsScreen.transform.FindChild("pauseoptions_sound_button").GetComponent<ButtonScript>().ButtonStatus = ButtonStatus.BUTTONSTATUS_BUTTONTOGGLED;
		}
	}
	
	internal void FadeBack(bool isFade)
	{	
		if(isFade)
		{
			this.backMasks[0].GetComponent<SpriteRenderer>().enabled=true;
			this.backMasks[1].GetComponent<SpriteRenderer>().enabled=true;
		}
		else
		{
			this.backMasks[0].GetComponent<SpriteRenderer>().enabled=false;
			this.backMasks[1].GetComponent<SpriteRenderer>().enabled=false;
		}
	}
	
	/// <summary>
	/// Affects only the HUD colliders under uiScore, such as the pause button.
	/// </summary>
	private void SetButtonEnabled(bool isEnabled)
	{
		BoxCollider2D[] buttons;
		buttons = this.uiScore.GetComponentsInChildren<BoxCollider2D>();
		foreach(BoxCollider2D button in buttons)
		{
			button.enabled = isEnabled;
		}
	}
	
	/// <summary>
	/// round is zero-based, so 0 shows "Round 1". Both MoveBy tweens start now: the first drops the
	/// banner 1.5 units over 0.5 s, and the second, after a 2 s delay, raises it back, so it stays
	/// down from about 0.5 s to 2 s.
	/// </summary>
	internal IEnumerator ShowRound(int round)
	{
		this.roundBanner.GetComponentInChildren<TextMesh>().text="Round " + (round+1);
		this.roundBanner.transform.localPosition = this.roundBannerPosition;
		this.roundBanner.GetComponentInChildren<SpriteRenderer>().sprite = this.roundGrey;
		iTween.Stop(this.roundBanner);
		yield return new WaitForSeconds(.0001f);
		iTween.MoveBy(this.roundBanner,iTween.Hash("y",-1.5f,"time",.5f,"onComplete","SlideFinished","onCompleteTarget",this.gameObject));
		iTween.MoveBy(this.roundBanner,iTween.Hash("delay",2f,"time", .5f,"y",1.5f));
	}
	
	private void SlideFinished()
	{
		this.roundBanner.GetComponentInChildren<SpriteRenderer>().sprite = this.roundGreen;
	}
	
	/// <summary>
	/// Shows the score passed in; the level-complete count-up uses its own text.
	/// </summary>
	internal void UpdateScore(uint score)
	{
		this.scoreGuiText.GetComponent<TextMesh>().text = score.ToString();
	}

	/// <summary>
	/// Each call first resets the minimap to its unzoomed view and then reapplies zoom for the
	/// current input, returning true while a press or drag on the minimap is being handled. Rays
	/// from the overhead camera are cast onto the y = 0 plane.
	/// </summary>
	internal bool CheckMinimapTouch()
	{
		//POSITION
		Plane playerPlane = new Plane(Vector3.up,0);
		this.overheadCamera.transform.localPosition = this.originalMinimapPosition;
		this.overheadCamera.orthographicSize = 21.5f;

		float distance;
		Ray ray = this.overheadCamera.ScreenPointToRay(Input.mousePosition);
		if(playerPlane.Raycast(ray,out distance))
		{
			Vector3 target = ray.GetPoint(distance);
			// A first press counts only when the hit point's z lies strictly between -2 and 2; its
			// x is used unclamped.
			if(Input.GetButtonDown("Fire1") && !this.isMinimapZoomed && target.z < 2 && target.z > -2)
			{ 
				this.overheadCamera.transform.localPosition = new Vector3(target.x,this.originalMinimapPosition.y,this.originalMinimapPosition.z);
				this.overheadCamera.orthographicSize = 14f;
				this.isMinimapZoomed = true;
				return true;		
			}
			else if(Input.GetButton("Fire1") && this.isMinimapZoomed)
			{
				// While dragging, x is clamped to [-10, 7.5]; a hit at x = 12 puts the camera at
				// 7.5.
				this.overheadCamera.transform.localPosition = new Vector3(Mathf.Clamp(target.x,-10f,7.5f),this.originalMinimapPosition.y,this.originalMinimapPosition.z);
				this.overheadCamera.orthographicSize = 14f;
				return true;
			}
			else if(Input.GetButtonUp("Fire1") && this.isMinimapZoomed)
			{
				// Release restores the wide view and returns false so the caller stops treating
				// input as minimap input.
				this.overheadCamera.transform.localPosition = this.originalMinimapPosition;
				this.overheadCamera.orthographicSize = 21.5f;
				this.isMinimapZoomed = false;
				
				return false;
			}
			else
				return false;
		}
		return false;
	}
	
	internal void SetBroomType()
	{		
		// An unlisted broom type leaves the text unchanged.
		switch(Singleton<ItemManager>.Instance.CurrentBroomType)
		{
			case BroomType.BROOMTYPE_X1:
				this.broomTypeGUI.GetComponent<TextMesh>().text = "x1";
			break;
			case BroomType.BROOMTYPE_X2:
				this.broomTypeGUI.GetComponent<TextMesh>().text = "x2";
			break;
			case BroomType.BROOMTYPE_X4:
				// The text shows the sweep multiplier that MainGame.CustomPhysics uses.
				this.broomTypeGUI.GetComponent<TextMesh>().text = "x4";
			break;
			case BroomType.BROOMTYPE_X6:
				this.broomTypeGUI.GetComponent<TextMesh>().text = "x6";
			break;
			default:
			break;
		}
	}

	/// <summary>
	/// strength 0 gives yellow, 1 red and 0.5 orange; Color.Lerp clamps values outside 0 to 1.
	/// </summary>
	internal void SetScrubGradient(float strength)
	{
		this.scrubMetre.color = Color.Lerp(Color.yellow,Color.red,strength);
	}
	
	/// <summary>
	/// Rewrites the sprite's texture itself, so every renderer using it shows the same fill, and
	/// SetPixels needs a readable texture. Starting from a fully clear array, each loop step lands
	/// on the first pixel of a row (SetPixels fills from the bottom), and rows whose height
	/// fraction is below strength get a yellow-to-red colour in their first two pixels. On a 100 by
	/// 100 texture with strength 0.5, rows 0 to 49 are coloured.
	/// </summary>
	internal void SetAimStrengthGradient(float strength)
	{
		Sprite sprite = this.aimStrengthMetre.GetComponent<SpriteRenderer>().sprite;
		Color[] colours = new Color[sprite.texture.width*sprite.texture.height];
		for(int i=0; i< colours.Length; i+=sprite.texture.width)
		{
			float ratio = (float)i/colours.Length;
			if(strength>ratio)
			{
				colours[i] = Color.Lerp(Color.yellow,Color.red,ratio);
				colours[i+1] = Color.Lerp(Color.yellow,Color.red,ratio);
			}
			else{
				colours[i] = Color.clear;
			}
		}
		
		sprite.texture.SetPixels(colours);
		sprite.texture.Apply();
	}
	
	private Vector3 GetMouseToScreenPosition()
	{
		// z is pinned to 1, the depth Awake gives the HUD elements.
		Vector3 v = this.guiCamera.ScreenToWorldPoint(Input.mousePosition);
		v.z = 1;
		return v;
	}
	
	
	internal void SetMinimapZoom(Vector3 aimTarget)
	{
		// Uses the same clamp and zoomed size as a minimap drag, but leaves isMinimapZoomed
		// unchanged.
		this.overheadCamera.transform.localPosition = new Vector3(Mathf.Clamp(aimTarget.x,-10f,7.5f),this.originalMinimapPosition.y,this.originalMinimapPosition.z);
		this.overheadCamera.orthographicSize = 14f;
	}
	
	//Raycast with shooting distance to see if something can be hit
	private Vector3 GetAimTarget(Vector3 p1, Vector3 p2)
	{		
		Ray ray = new Ray(p1,(p2 - p1).normalized);
    	RaycastHit hit;
		// Only layer 9 is hit (mask 512); with no hit, the end point p2 comes back unchanged.
		int mask = (1 << 9);
		if(Physics.Raycast(ray,out hit,Mathf.Infinity,mask))
		{
			return hit.point;
		}
		return p2;
	}
	
	//Gets the y = 0 plane position of the mouse position
	private Vector3 GetMouseToIceSurface(){
		  Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		  if(this.mainGameScript.CurrentRock != null)
		  {
			  Vector3 currentRockPosition = new Vector3(this.mainGameScript.CurrentRock.transform.localPosition.x,0,this.mainGameScript.CurrentRock.transform.localPosition.z);
		  
			  //Trivial line plane intersection
			  Plane plane = new Plane(Vector3.up,Vector3.zero);
			  float distance;
			  if(plane.Raycast(ray,out distance))
			  {
				  Vector3 target = ray.GetPoint(distance);
				  // A point inside the -2 to 2 z band is used as is; otherwise the aim runs 20
				  // units from the rock toward it. Example: rock at the origin and a hit at (10,
				  // 0, 5) give direction (0.894, 0, 0.447) and an end point of (17.9, 0, 8.9),
				  // unless something on layer 9 is hit first.
				  if(target.z > -2 && target.z < 2)
				  {
					  return target;
				  }
				  else{
					  Vector3 direction = (target - currentRockPosition).normalized;
					  return this.GetAimTarget(currentRockPosition,currentRockPosition + direction*20);
				  }
			  }
			  else
			  {
				  // When the ray misses the ground plane, a plane facing +x at x = 1000 supplies a
				  // direction instead.
				  Plane frontPlane = new Plane(new Vector3(1,0,0),new Vector3(1000,0,0));
				  float frontDistance;
				  if(frontPlane.Raycast(ray,out frontDistance))
				  {
					  Vector3 target = ray.GetPoint(frontDistance);
					  Vector3 direction = (new Vector3(target.x,0,target.z) - currentRockPosition).normalized;
					  return this.GetAimTarget(currentRockPosition,currentRockPosition + direction*20);
				  }
			  }
		  }
		  return Vector3.zero;
	}
	
	internal void UpdateRockColours()
	{
		if(this.mainGameScript.CurrentRock != null)
			this.mainGameScript.CurrentRock.GetComponent<RockScript>().SetRockColour();
	}
	
	/// <summary>
	/// Music stops before the explosion sound plays.
	/// </summary>
	internal void PlayBombExplosionFX()
	{
		StopMusic();
		
		if(bombExposionFX != null)
			audioSource.PlayOneShot(bombExposionFX);
	}
	
	/// <summary>
	/// Update has already set the star to scale 10 and alpha 0; this shrinks it to scale 1 and
	/// fades it in over 0.1 s, and passes count and isLast on to StarAnimationComplete.
	/// </summary>
	internal IEnumerator AnimateStar(GameObject star,Hashtable args)
	{
		iTween.Stop(star);
		yield return new WaitForSeconds(.1f);
		iTween.ScaleTo(star,iTween.Hash("scale",new Vector3(1f,1f,1f),"time",.1f,"easetype",iTween.EaseType.linear,"onComplete","StarAnimationComplete","oncompleteparams",args,"onCompleteTarget",this.gameObject));
		iTween.FadeTo(star,iTween.Hash("alpha",1f,"time",.1f,"easetype",iTween.EaseType.linear));
	}
	
	private void StarAnimationComplete(Hashtable args)
	{
		// The particle effect was moved onto this star in Update before the animation started.
		this.starEffect.particleSystem.Emit(100);
		
		if(this.mainCameraScript!= null)
			this.mainCameraScript.DoShake();
		
		int count = (int)args["count"];
		switch(count)
		{
		case 0:
			if(star1SFX != null)
				audioSource.PlayOneShot(star1SFX);
			break;
		case 1:
			if(star2SFX != null)
				audioSource.PlayOneShot(star2SFX);
			break;
		case 2:
			if(star3SFX != null)
				audioSource.PlayOneShot(star3SFX);
			break;
		case 3:
			if(star4SFX != null)
				audioSource.PlayOneShot(star4SFX);
			break;
		}
		
		// The last star starts the score and gold count-up and its looping sound object.
		if((bool)args["isLast"])
		{
			this.goldCounting=true;
			
			currentStarSoundEffect = (GameObject)Instantiate(StarSoundEffect,Vector3.zero,Quaternion.identity);
		}
	}
	
	void Update()
	{
		if(multiplayerManager.IsInMultiplayerGame && multiplayerManager.IsTournamentFinished())
		{
			// While the tournament reports finished, this call repeats on every frame.
			multiplayerManager.FinishTournament(mainGameScript.Score);
		}
		
		// Counting waits until the screen's own zoom tween has finished.
		if(levelCompleteScreen.activeSelf && iTween.Count(levelCompleteScreen) == 0)
		{
			if(this.goldCounting && this.currentGUIScore < this.mainGameScript.Score)
			{
				// The score rises by 54 per frame, so its speed follows the frame rate. A score of
				// 1000 takes 19 frames: the 19th step reaches 1026 and is clamped to 1000, which
				// also ends the sound.
				this.currentGUIScore += 54;
				if(this.currentGUIScore >= this.mainGameScript.Score)
				{
					this.currentGUIScore = this.mainGameScript.Score;
					if(currentStarSoundEffect != null)
						Destroy(currentStarSoundEffect);
				}
				
				this.levelCompleteScoreText.text = this.currentGUIScore.ToString();
			}
			
			if(this.goldCounting && this.currentGUIGold < this.mainGameScript.GoldCollected)
			{
				// Gold rises by one every 0.5 s, so 6 gold takes about 3 seconds.
				this.currentGUIGoldIncDelta+= Time.deltaTime;
				if(this.currentGUIGoldIncDelta >= .5f)
				{
					this.currentGUIGold++;
					if(this.currentGUIGold > this.mainGameScript.GoldCollected)
					{
						this.currentGUIGold = this.mainGameScript.GoldCollected;
					}

					this.levelCompleteGoldText.text = this.currentGUIGold.ToString();
					this.currentGUIGoldIncDelta = 0;
				}
			}
			
			// Stars are not held back by goldCounting, so they appear first, one every 0.25 s.
			// With stars at 3, stars 0, 1 and 2 appear at about 0.25, 0.5 and 0.75 s, and only the
			// third is marked last.
			if(this.currentGUIStars < this.stars)
			{
				this.currentGUIStarsIncDelta += Time.deltaTime;
				if(this.currentGUIStarsIncDelta >= .25f)
				{
					this.currentGUIStars ++;
					if(this.currentGUIStars > this.stars){
						this.currentGUIStars = this.stars;
					}
	
					// The renderer's enabled flag doubles as the revealed marker; ShowWinScreen
					// clears all four before counting.
					if(this.currentGUIStars >= 1 && !this.levelCompleteStars[0].renderer.enabled)
					{
						this.levelCompleteStars[0].renderer.enabled = true;
						this.levelCompleteStars[0].transform.localScale = Vector3.one *10;
						this.levelCompleteStars[0].renderer.material.color = new Color(1,1,1,0);
						this.starEffect.transform.localPosition = this.levelCompleteStars[0].transform.localPosition;
						StartCoroutine(AnimateStar(this.levelCompleteStars[0],
							iTween.Hash("isLast",this.currentGUIStars==this.stars,"count",0)));
					}
					if(this.currentGUIStars >= 2 && !this.levelCompleteStars[1].renderer.enabled)
					{
						this.levelCompleteStars[1].renderer.enabled = true;
						this.levelCompleteStars[1].transform.localScale = Vector3.one *10;
						this.levelCompleteStars[1].renderer.material.color = new Color(1,1,1,0);
						this.starEffect.transform.localPosition = this.levelCompleteStars[1].transform.localPosition;
						StartCoroutine(AnimateStar(this.levelCompleteStars[1],
							iTween.Hash("isLast",this.currentGUIStars==this.stars,"count",1)));
					}
					if(this.currentGUIStars >= 3 && !this.levelCompleteStars[2].renderer.enabled)
					{
						this.levelCompleteStars[2].renderer.enabled = true;
						this.levelCompleteStars[2].transform.localScale = Vector3.one * 10;
						this.levelCompleteStars[2].renderer.material.color = new Color(1,1,1,0);
						this.starEffect.transform.localPosition = this.levelCompleteStars[2].transform.localPosition;
						StartCoroutine(AnimateStar(this.levelCompleteStars[2],
							iTween.Hash("isLast",this.currentGUIStars==this.stars,"count",2)));
					}
					if(this.currentGUIStars >= 4 && !this.levelCompleteStars[3].renderer.enabled)
					{
						this.levelCompleteStars[3].renderer.enabled = true;
						this.levelCompleteStars[3].transform.localScale = Vector3.one * 10;
						this.levelCompleteStars[3].renderer.material.color = new Color(1,1,1,0);
						this.starEffect.transform.localPosition = this.levelCompleteStars[3].transform.localPosition;
						StartCoroutine(AnimateStar(this.levelCompleteStars[3],
							iTween.Hash("isLast",true,"count",3)));
					}
					this.currentGUIStarsIncDelta = 0;
				}	
			}
		}
		
		//Player Accept Panning Input
		if(isPanning && !this.isInputReady && !Input.GetMouseButton(0))
		{
			this.isInputReady = true;
		}
		
		if(isPanning)
		{
			if(this.isInputReady && Input.GetMouseButton(0))
			{
				this.isInputReady = false;
				this.SkipPanning();
			}
		}		
		else
		{
			// Outside a pan, the swipe effect follows the mouse's point on the ice.
			Vector3 mouseOnIce = GetMouseToIceSurface();
			if(Input.GetMouseButton(0) && this.swipeEffectObject==null)
			{
				this.swipeEffectObject = (GameObject)Instantiate(swipeEffect,mouseOnIce,Quaternion.identity);
			}
			//Reason for checking for global gamestatus is theres a small window during
			//shooting which the game status is not JALDEZA_GAMESTATUS_SHOOT
			if(this.mainGameScript.GameStatus==GameStatus.JALDEZA_GAMESTATUS_SHOOT && Input.GetMouseButton(0))
			{
				// The effect sits just above y = 0 so it shows on top of the ice surface.
				this.swipeEffectObject.transform.localPosition = new Vector3(mouseOnIce.x,.001f,mouseOnIce.z);
			}
			
			// Destroyed objects compare equal to null afterwards, so the next press creates a new
			// effect.
			if(Input.GetMouseButtonUp(0) && this.swipeEffectObject!=null)
			{
				Destroy(this.swipeEffectObject);
			}
		}
	}
}
