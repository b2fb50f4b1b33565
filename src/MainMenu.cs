/*
 * Drives the scene's menu layer: the start menu and its sub-panels, the pause menu, the vault
 * reward panel and the exit splash. It switches which panels are active, plays their slide
 * animations, and sets cursor lock, time scale and music to match. Start caches the animators and
 * HUD canvas, hides the HUD, and records a load time that most button handlers use to ignore
 * presses in the first 0.1 s. Starting a run, entering the vault or unpausing locks the cursor,
 * while PauseGame and UnpauseGame flip time scale between 0 and 1 along with isPaused, which
 * Update reads to route Escape or gamepad Start. Going back to the main menu reloads the current
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenu : Singleton<MainMenu> {

	public GameObject StartMenuPanel;
	public GameObject GameConfigPanel;
	public GameObject PauseMenuPanel;
	public GameObject StatisticsPanel;
	public GameObject SettingsPanel;
	public GameObject TutorialPanel;
	public GameObject GameOverPanel;
	public GameObject VaultPanel;
	public GameObject ExitSplashPanel;

	public GameObject MenuTooltip;
	public GameObject HUDTooltip;
	private Animator startAnim;
	private Animator pauseAnim;
	private Animator vaultAnim;
	/// <summary>
	/// Read by Update to decide whether Escape or Start unpauses; set only by PauseGame and cleared
	/// by the start, vault and unpause paths.
	/// </summary>
	public bool isPaused = false;
	/// <summary>
	/// True from Start until a run begins; while true, Escape does not open the pause menu.
	/// </summary>
	bool isInMainMenu;
	private Text gameText;
	private GameObject HUDCanvas;
	public GameObject EventSystem;

	public AudioClip music;
	public AudioClip startMusic;
	public AudioClip vaultMusic;

	[Header("Do not touch")]
	public RTInterface HUD;
	private bool isTutorialShown = false;
	/// <summary>
	/// Time.time at Start; handlers compare against it and return for the first 0.1 s, e.g. loaded
	/// at 5.00, a press at 5.05 is ignored and one at 5.11 runs.
	/// </summary>
	private float loadedTS;

	/// <summary>
	/// Both animators stay disabled at load so the panels keep their scene layout until a slide is
	/// requested; each is re-enabled just before Play.
	/// </summary>
	void Start () {
		startAnim = StartMenuPanel.GetComponent<Animator>();
		pauseAnim = PauseMenuPanel.GetComponent<Animator>();
		startAnim.enabled = false;
		pauseAnim.enabled = false;
		StartMenuPanel.SetActive(true);
		PauseMenuPanel.SetActive(false);

		HUDCanvas = GameObject.Find("HUDCanvas");
		HUD = HUDCanvas.GetComponent<RTInterface>();
		GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.7f);

		// Replaces the inspector value with the scene object found by name, so every later
		// SetSelectedGameObject goes through this one.
		EventSystem = GameObject.Find("EventSystem");
		EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(GameObject.Find("StartGameButton"));

		vaultAnim = VaultPanel.GetComponent<Animator>();

		HideInterface();
		isInMainMenu = true;
		Singleton<AmbientMusicPlayer>.Instance.SetMusic(music);
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;

		loadedTS = Time.time;
	}

	public void Update() {
		// Pause opens only during play, not in the menu or after game over; during a vault run the
		// key reloads the scene instead. Returning right after PauseGame keeps the second check
		// below from unpausing in the same frame.
		if (Input.GetKeyUp(KeyCode.Escape) || GamepadHelper.Start()) {
			if (!isPaused && !isInMainMenu && !Singleton<GameController>.Instance.isGameOver) {
				if (Singleton<GameController>.Instance.isEnteringTheVault) {
					Application.LoadLevel(Application.loadedLevel);
					return;
				}
				if (GameObject.Find("HUDCanvas")) {
					Singleton<BillboardBehaviour>.Instance.Launch(false, true);
				}
				PauseGame();
				return;
			}
		}
		// Reached only when the first block did not return, so a press while paused unpauses.
		if (Input.GetKeyUp(KeyCode.Escape) || GamepadHelper.Start()) {
			if (isPaused) {
				UnpauseGame();
			}
		}
	}
	
	public void LaunchGameConfig() {
		if (Time.time - loadedTS < 0.1f) {
			return;
		}
		GameConfigPanel.SetActive(true);
		StartMenuPanel.SetActive(false);
		GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.7f);
		EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(GameObject.Find("BackButton"));
	}

	public void StartGame() {
		if (Time.time - loadedTS < 0.1f) {
			return;
		}
		// The first start with save level 3 or below shows the tutorial and returns;
		// isTutorialShown is then set, so the next call proceeds past this.
		if (!isTutorialShown && Singleton<ProgressionHelper>.Instance.save.level <= 3) {
			TutorialPanel.SetActive(true);
			StartMenuPanel.SetActive(false);
			GameConfigPanel.SetActive(false);
			isTutorialShown = true;
			EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(TutorialPanel);
			return;
		}

		// Hides the PolandRift object if it is active; StartPolandRift leaves it in place.
		if (GameObject.Find("PolandRift")) {
			GameObject.Find("PolandRift").SetActive(false);
		}
		isInMainMenu = false;
		startAnim.enabled = true;
		isPaused = false;
		// The backdrop goes fully transparent during play, while the menu panels use alpha 0.7.
		GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		startAnim.Play("MainMenuSlideOut");
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;

		// False marks a normal run, which lets Update open the pause menu.
		Singleton<GameController>.Instance.isEnteringTheVault = false;
		Singleton<GameController>.Instance.isGameLaunched = true;
		TutorialPanel.SetActive(false);
		StartMenuPanel.SetActive(false);
		GameConfigPanel.SetActive(false);
		Singleton<AmbientMusicPlayer>.Instance.SetMusic(startMusic);
	}

	public void StartPolandRift() {
		if (Time.time - loadedTS < 0.1f) {
			return;
		}
		isInMainMenu = false;
		startAnim.enabled = true;
		isPaused = false;
		GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		startAnim.Play("MainMenuSlideOut");
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;

		Singleton<GameController>.Instance.isEnteringTheVault = false;
		Singleton<GameController>.Instance.isGameLaunched = true;
		StartMenuPanel.SetActive(false);
		Singleton<AmbientMusicPlayer>.Instance.SetMusic(startMusic);
	}

	public void EnterTheVault() {
		if (Time.time - loadedTS < 0.1f) {
			return;
		}
		if (GameObject.Find("PolandRift")) {
			GameObject.Find("PolandRift").SetActive(false);
		}
		isInMainMenu = false;
		startAnim.enabled = true;
		isPaused = false;
		GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		startAnim.Play("MainMenuSlideOut");
		
		// Marks a vault run, in which Escape reloads the scene instead of pausing.
		Singleton<GameController>.Instance.isEnteringTheVault = true;
		Singleton<GameController>.Instance.isGameLaunched = true;
		StartMenuPanel.SetActive(false);
		Singleton<AmbientMusicPlayer>.Instance.SetMusic(vaultMusic);
		
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	}

	/// <summary>
	/// Stops a second ShowVaultPanel call from overwriting the panel until HideVaultPanel clears
	/// it.
	/// </summary>
	private bool vaultPanelShowed = false;
	/// <summary>
	/// Fills the panel's named children from the collectible, then slides it in and plays its
	/// sound.
	/// </summary>
	public void ShowVaultPanel(Collectible collectible) {
		if (vaultPanelShowed) {
			return;
		}
		VaultPanel.SetActive(true);
		VaultPanel.transform.FindChild("CollectibleText").GetComponent<Text>().text = collectible.name;
		VaultPanel.transform.FindChild("CollectibleDescr").GetComponent<Text>().text = collectible.flavorText;
		VaultPanel.transform.FindChild("CollectibleImage").GetComponent<Image>().sprite = collectible.sprite;
		VaultPanel.GetComponent<VaultPanelBehaviour>().Launch();
		vaultAnim.Play("VaultPanelSlideIn");
		vaultPanelShowed = true;
		VaultPanel.GetComponent<AudioSource>().Play();
	}

	public void HideVaultPanel() {
		vaultAnim.Play("VaultPanelSlideOut");
		vaultPanelShowed = false;
		VaultPanel.GetComponent<AudioSource>().Play();
	}

	public void LevelEditor() {
		Application.LoadLevel(2);
	}

	public void ShowStatisticsPanel() {
		if (Time.time - loadedTS < 0.1f) {
			return;
		}
		StatisticsPanel.SetActive(true);
		StatisticsPanel.GetComponent<StatisticsPanel>().Launch(StartMenuPanel);
		StartMenuPanel.SetActive(false);
		GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.7f);
		EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(GameObject.Find("BackButton"));
	}

	public void ShowSettingsPanel() {
		if (Time.time - loadedTS < 0.1f) {
			return;
		}
		SettingsPanel.SetActive(true);
		StartMenuPanel.SetActive(false);
		GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.7f);
		EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(GameObject.Find("BackButton"));
	}

	public void HideInterface() {
		HUDCanvas.SetActive(false);
	}

	public void ShowInterface() {
		HUDCanvas.SetActive(true);
	}

	public void RestartGame() {
		Singleton<GameController>.Instance.Restart();
		UnpauseGame();
	}

	/// <summary>
	/// Restores time scale and cursor, then reloads the current scene so Start rebuilds the main
	/// menu state.
	/// </summary>
	public void BackToMainMenu() {
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;
		Time.timeScale = 1f;
		if (GameObject.Find("HUDCanvas")) {
			Singleton<BillboardBehaviour>.Instance.Hide(true);
		}
		Application.LoadLevel(Application.loadedLevel);
		EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(GameObject.Find("StartGameButton"));
	}

	public void ShowExitSplash() {
		if (Time.time - loadedTS < 0.1f) {
			return;
		}
		QuitGame();
		ExitSplashPanel.SetActive(true);
		ExitSplashPanel.GetComponent<ExitSplashBehaviour>().Launch();
		Time.timeScale = 1f;
		Singleton<GameController>.Instance.forceControlDisabling = true;
		HideInterface();
		EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(ExitSplashPanel);
	}

	public void QuitGame() {
		Debug.Log("Quitting!");
		Application.Quit();
	}

	/// <summary>
	/// Time scale 0 freezes scaled-time gameplay. The hourglass sound under LevelPanel is paused
	/// here and resumed in UnpauseGame.
	/// </summary>
	public void PauseGame() {
		PauseMenuPanel.SetActive(true);
		Time.timeScale = 0f;
		pauseAnim.enabled = true;
		pauseAnim.Play("PauseMenuSlideIn");
		isPaused = true;
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;
		Singleton<GameController>.Instance.pauseLaunchedTS = Time.time;
		PauseMenuPanel.GetComponent<PauseMenu>().LaunchPause();
		EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(GameObject.Find("GameButton"));
		GameObject.Find("LevelPanel").transform.FindChild("Hourglass").GetComponent<AudioSource>().Pause();
		Singleton<AmbientMusicPlayer>.Instance.Quieter();
	}

	/// <summary>
	/// Shows the stage-completed variant of the pause panel without touching time scale or
	/// isPaused. It slides in after the billboard launch delay, then slides out after the
	/// billboard's update, unlocks-update and hide delays.
	/// </summary>
	public void ChangeStages() {
		PauseMenuPanel.SetActive(true);
		pauseAnim.enabled = true;
		PauseMenuPanel.GetComponent<PauseMenu>().LaunchStageInfo();
		Invoke("ShowPause", Singleton<BillboardBehaviour>.Instance.launchDelay);
	}

	private void ShowPause() {
		pauseAnim.Play("PauseMenuSlideIn");
		Invoke("HidePause", Singleton<BillboardBehaviour>.Instance.updateDelay + Singleton<BillboardBehaviour>.Instance.unlocksUpdateDelay + Singleton<BillboardBehaviour>.Instance.hideDelay);
	}

	private void HidePause() {
		pauseAnim.Play("PauseMenuSlideOut");
	}

	public void SetActiveButton(GameObject button) {
		EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(button);
	}

	private void PauseMenuFade() {
		PauseMenuPanel.SetActive(false);
	}

	/// <summary>
	/// Time scale is restored before Invoke, because Invoke counts scaled time and would not fire
	/// at scale 0; the panel is deactivated 0.5 s later, after its slide-out has started.
	/// </summary>
	public void UnpauseGame() {
		if (GameObject.Find("HUDCanvas")) {
			Singleton<BillboardBehaviour>.Instance.Hide(false);
		}
		isInMainMenu = false;
		pauseAnim.enabled = true;
		isPaused = false;
		pauseAnim.Play("PauseMenuSlideOut");
		Time.timeScale = 1f;
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		Invoke("PauseMenuFade", 0.5f);
		GetTooltip(false).HideTooltip();
		GameObject.Find("LevelPanel").transform.FindChild("Hourglass").GetComponent<AudioSource>().UnPause();
	}

	/// <summary>
	/// inMenu picks the menu tooltip, otherwise the HUD one.
	/// </summary>
	public TooltipView GetTooltip(bool inMenu) {
		if (inMenu) {
			return MenuTooltip.GetComponent<TooltipView>();
		} else {
			return HUDTooltip.GetComponent<TooltipView>();
		}
	}
}
