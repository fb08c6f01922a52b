/*
 * Drives the main menu scene by switching between the panels in ScreenPanels, keeping the coin and
 * ticket texts in step with the Shop and SaveData change events, and applying the saved sound,
 * music and input settings. Start uses the static Init and ForcePage values to pick the first
 * panel. It also gates the shop and league buttons on tutorial progress and, after a successful
 * league login, asks for the game version. Other components reach it through the static Instance,
 * for example to lock the UI or play the coin reward animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class MainMenu : MonoBehaviour
{
    public const int CurrentAppVersion = 10;

	/// <summary>
	/// When this is set before the scene loads, Start opens the panel with this name instead of the
	/// default one. On loads after the first, Start resets it to null once it has been used.
	/// </summary>
	public static string ForcePage;

    public static MainMenu Instance;

    public AudioMixer Mixer;


    public Text CoinText;
    public Text TicketText;
    public Image SoundDisabled;
    public Image MusicDisabled;
    public Image SoundEnabled;
    public Image MusicEnabled;
    public Image Tilt;
    public Image Touch;
    public Image PlayGlow;
	public GameObject[] ScreenPanels;

    public GameObject ShopNotification;
    public GameObject ShopNotification2;
    public GameObject SkillTreeTutorial;
    public GameObject LeagueTutorial;
    public AnimatedButton ShopButton;
    public AnimatedButton LeagueButton;
    public GameObject RateButton;

    public GameObject ScoreSubmitPopup;

    public GameObject VersionPopup;

    public Text CoinReward;

    [SerializeField] private DailyRewardMenu m_DailyRewardMenu;
    [SerializeField] private DailyRewardManager m_DailyRewardManager;

	/// <summary>
	/// Static, so it survives scene reloads. It is false only for the first Start in the process,
	/// which shows the "Comic" panel by default instead of "MainPanel".
	/// </summary>
	static bool Init;

    /// <summary>
    /// Keeps the league tutorial from being shown more than once per menu instance. Start also sets
    /// it when the skill tree tutorial is forced open.
    /// </summary>
    bool leagueTutorialShowed;

    public void OpenURL(string str) { Application.OpenURL(str); }

    public void OnClickRate()
    {
      CafeIntent.Like("ir.FenreLor.RunDehghanRun");
      SaveData.RateDiscarded = true;
    }

    public void OnClickVersion(){
        CafeIntent.OpenAPP(Application.identifier);
        VersionPopup.SetActive(false);
    }

    public void SetInputType(int i)
    {
        GameInput.InputType = i;
        refreshSelectedControl(i);
    }

    public void SetSound(bool value)
    {
        SoundDisabled.enabled = !value;
        SoundEnabled.enabled = value;
        // The exposed mixer parameter is set to 0 when sound is on and to float.MinValue when it
        // is off.
        Mixer.SetFloat("SFXVolume", value ? 0  : float.MinValue);
    }

    public void SetMusic(bool value)
    {
        MusicDisabled.enabled = !value;
        MusicEnabled.enabled = value;
        Mixer.SetFloat("MusicVolume", value ? 0 : float.MinValue);
    }

    public void GoToScreen(string name)
    {
		// Only panels whose GameObject name equals the argument stay active, so an unmatched name
		// hides every panel.
		for (int i = 0; i < ScreenPanels.Length; i++) {
			ScreenPanels[i].SetActive(ScreenPanels[i].name == name);
		}

        CoinText.text = Shop.GetCoins().ToString();

        if(name=="MainPanel")
        {
            // The league tutorial needs network access, a passed shop tutorial and an unpassed
            // league tutorial. Showing it also enables the league button, and SaveData stores that
            // choice so later loads keep it.
            if(WebService.NetworkAvailable())
                if(SaveData.ShopTutorialPassed && !SaveData.LeagueTutorialPassed && !leagueTutorialShowed)
                {
                    SaveData.ShowLeagueButton = true;
                    LeagueButton.Interactable = true;
                    LeagueTutorial.SetActive(true);
                    leagueTutorialShowed = true;
                }
            m_DailyRewardMenu.Init(m_DailyRewardManager);
        }
	}
	
	public void PlayGame()
    {
        // Registered players get the score submit popup instead of starting at once. Unregistered
        // players start the game with score submission turned off.
        if (SaveData.IsRegistered)
        {
            ScoreSubmitPopup.SetActive(true);
            return;
        }

        GameManager.SubmitScoreThisGame = false;
        GameManager.ForceTutorial = false;
        Loading.LoadScene("Game");
	}

    public void PlayTutorial()
    {
        GameManager.ForceTutorial = true;
        Loading.LoadScene("Game");
    }

    public void PassSkillTreeTutorial()
    {
        SaveData.ShopTutorialPassed = true;
        ShopButton.Interactable = true;
    }

    public void PassSkillLeagueTutorial()
    {
        SaveData.LeagueTutorialPassed = true;
    }

	public void OnClickSound()
    {
		SaveData.SoundEnabled = !SaveData.SoundEnabled;
		SetSound(SaveData.SoundEnabled);
	}
	
	public void OnClickMusic()
    {
		SaveData.MusicEnabled = !SaveData.MusicEnabled;
		SetMusic(SaveData.MusicEnabled);
	}

    /// <summary>
    /// Returns the smallest price among unlockable skills, or int.MaxValue when no skill is
    /// unlockable, which keeps the shop notification off.
    /// </summary>
    public static int LowestBuyableSkill()
    {
        int lstPrice = int.MaxValue;
        SkillCollection skills = Resources.Load<SkillCollection>("Skills");
            
        for (int i = 0; i < skills.Count; i++)
        {
            if (skills[i].IsUnlockable())
            {
                lstPrice = Mathf.Min(lstPrice, skills[i].Price);
            }
        }

        return lstPrice;
    }

    public void ResetAllData()
    {
        SaveData.ClearAll();
        Loading.LoadScene("MainMenu");
    }

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        GameInput.Start();
        Time.timeScale = 1;
        AudioManager.Instance.SetLowPass(false);
        SetSound(SaveData.SoundEnabled);
        SetMusic(SaveData.MusicEnabled);

        CoinText.text = Shop.GetCoins().ToString();
        refreshSelectedControl(GameInput.InputType);

        TicketText.text = SaveData.Tickets.ToString();

        // Both subscriptions are removed in OnDestroy, since these static events would otherwise
        // keep calling into a destroyed menu after a scene change.
        SaveData.OnTicketsValueChanged += OnTicketsValueChanged;
        if (Init)
        {
            if (ForcePage == null)
                GoToScreen("MainPanel");
            else
            {
                GoToScreen(ForcePage);
                // On a forced skill tree visit before the shop tutorial is passed, the skill tree
                // tutorial is shown and the league tutorial is held back for this menu instance.
                if (ForcePage == "SkillTreePanel" && !SaveData.ShopTutorialPassed)
                {
                    SkillTreeTutorial.SetActive(true);
                    leagueTutorialShowed = true;
                }
                ForcePage = null;
            }
        }
        else
        {
            Init = true;
            if (ForcePage != null)
            {
                GoToScreen(ForcePage);

                if(ForcePage=="SkillTreePanel" && !SaveData.ShopTutorialPassed)
                {
                    SkillTreeTutorial.SetActive(true);
                }
            }
            else
                GoToScreen("Comic");
        }
            

        // Until the shop tutorial is passed, the shop button is disabled and its notifications are
        // hidden. After that, the notifications show when coins cover the cheapest unlockable
        // skill, for example 300 coins against a cheapest price of 250.
        if (!SaveData.ShopTutorialPassed)
        {
            ShopButton.Interactable = false;
            ShopNotification.SetActive(false);
            ShopNotification2.SetActive(false);
        }


        else
        {
            ShopButton.Interactable = true;
            bool isNotificationActive = Shop.GetCoins() >= LowestBuyableSkill();
            ShopNotification.SetActive(isNotificationActive);
            ShopNotification2.SetActive(isNotificationActive);
        }

        Shop.OnCoinValueChanged += onCoinChanged;

		LeagueButton.Interactable = SaveData.ShowLeagueButton;
		// The version check runs only after a successful login. A server value that does not parse
		// as an integer, or that is not above CurrentAppVersion, leaves VersionPopup hidden.
		LeagueManager.TryLogin((b) => 
		{
			if (b)
			{
				ObrarexService.GetGameVersion(s => 
				{
					int version;
					if (int.TryParse(s ,out version)
					&& version > CurrentAppVersion)
					{
						VersionPopup.SetActive(true);
					}
				}, null);
			}

		}, null);
    }

    private void OnTicketsValueChanged(int tickets)
    {
        TicketText.text = tickets.ToString();
    }

    void OnDestroy()
    {
        Shop.OnCoinValueChanged -= onCoinChanged;
        SaveData.OnTicketsValueChanged -= OnTicketsValueChanged;
    }

    /// <summary>
    /// Input type 0 shows the tilt icon, and any other value shows the touch icon.
    /// </summary>
    void refreshSelectedControl(int i)
    {
        Tilt.enabled = i == 0;
        Touch.enabled = !Tilt.enabled;
        
    }

    void onCoinChanged(int amount)
    {
        CoinText.text = Shop.GetCoins().ToString();
        PlayCoinReward(amount);
    }

    void Update ()
    {
        // handle key back button
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Clears the UI lock on both pause and resume, so a lock set before the pause, such as
    /// MenuAd's, is off when the player returns.
    /// </summary>
    void OnApplicationPause(bool value)
    {
        LockUI(false);
        if (value)
            OnApplicationQuit();
    }

    void OnApplicationQuit()
    {

    }

    public void LockUI(bool value)
    {
        transform.Find("LockUI").GetComponent<Image>().enabled = value;
    }

    public void NoInternet()
    {
        transform.Find("NoInternet").GetComponent<Animator>().SetTrigger("Play");
    }

    public void PlayCoinReward(int reward)
    {
        // GameObject.Find returns only active objects, so the reward text changes only while the
        // main panel is showing.
        if (GameObject.Find("MainPanel"))
        {
            // A reward of 5 shows "+ 5" with the positive animation. A reward of -5 shows "-5" and
            // a reward of 0 shows "0", both with the negative animation.
            CoinReward.text = (reward > 0 ? "+ " : "") + reward.ToString();
            if (reward > 0)
                CoinReward.GetComponent<Animator>().Play("Base Layer.RewardPositive");
            else
                CoinReward.GetComponent<Animator>().Play("Base Layer.RewardNegative");
        }
    }
}
