// issue 3: the main menu scene's jobs and the rules they rest on
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class MenuTests : TestWorld
{
	/// <summary>
	/// These are reassigned each time BuildMenu runs, so after Menu() they refer to the most
	/// recently built menu.
	/// </summary>
	MainMenu m; IntroCutscene intro; AudioSource introSound, music; SkillTreeUI ui; MenuMission mm; InAppMenu shop; MenuAd ad; Textfield tf;
	/// <summary>
	/// Single throws unless exactly one panel is active, so every check through Screen also asserts
	/// that only one page is showing.
	/// </summary>
	string Screen => m.ScreenPanels.Single(p => p.activeSelf).name;
	Image LockImage => m.transform.Find("LockUI").GetComponent<Image>();
	static string Scene => SceneManager.GetActiveScene().name;
	static Image Img(Transform t, string n = null) => Make<Image>(n, t);
	static Text Txt(Transform t) => Make<Text>(null, t);
	static T[] Three<T>(Func<int, T> f) => new[] { f(0), f(1), f(2) };
	/// <summary>
	/// The child has an empty name and starts inactive, so a later activeSelf check shows the menu
	/// turned it on.
	/// </summary>
	GameObject Off() { var g = Child(m.transform, ""); g.SetActive(false); return g; }

	// the menu opened first (the intro) or later (through Loading)
	void Menu(bool later = true, string page = null)
	{
		Host.RegisterScene("Loading", () => Make<Loading>());
		// The Game scene is empty, so PlayGame and PlayTutorial can switch to it.
		Host.RegisterScene("Game", () => { });
		if (later) Menu(false);
		// This is set after the first load, so the forced page only affects the load through
		// Loading.
		MainMenu.ForcePage = page;
		if (later) { Loading.LoadScene("MainMenu"); Host.Frame(); }
		else Load("MainMenu", BuildMenu);
		Host.Frame();
	}

	void BuildMenu()
	{
		Make<AudioManager>().Mixer = new AudioMixer();
		m = Make<MainMenu>();
		var t = m.transform;
		m.Mixer = new AudioMixer();
		m.CoinText = Txt(t); m.TicketText = Txt(t);
		m.SoundDisabled = Img(t); m.SoundEnabled = Img(t); m.MusicDisabled = Img(t); m.MusicEnabled = Img(t); m.Tilt = Img(t); m.Touch = Img(t);
		// The panel order is Comic, MainPanel, SkillTreePanel. The intro is placed under Comic and
		// the skill tree under SkillTreePanel.
		m.ScreenPanels = new[] { Child(t, "Comic"), Child(t, "MainPanel"), Child(t, "SkillTreePanel") };
		m.ShopNotification = Off(); m.ShopNotification2 = Off(); m.SkillTreeTutorial = Off(); m.LeagueTutorial = Off();
		m.ScoreSubmitPopup = Off(); m.VersionPopup = Off();
		m.ShopButton = Make<AnimatedButton>(null, t); m.LeagueButton = Make<AnimatedButton>(null, t);
		m.CoinReward = Txt(t); m.CoinReward.gameObject.AddComponent<Animator>();
		// LockUI starts disabled, and the NoInternet animator is later found by that name.
		Img(t, "LockUI").enabled = false; Make<Animator>("NoInternet", t);
		// Each non-public instance field of MainMenu whose name starts with 'm' gets a new object
		// carrying a component of the field's type.
		foreach (var f in typeof(MainMenu).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.Name[0] == 'm'))
			f.SetValue(m, new GameObject().AddComponent(f.FieldType));
		music = Make<AudioSource>();
		// At 600 samples and 100 Hz the intro clip lasts six seconds, while the Loop clip lasts
		// one.
		music.clip = AudioClip.Create("Intro", 600, 1, 100, false);
		music.gameObject.AddComponent<SwitchMusic>().SwitchClip = AudioClip.Create("Loop", 100, 1, 100, false);
		var sw = Make<MenuSoundSwitch>();
		// introSound is the switch's own source and is started here, so the intro test can watch
		// it stop once the music begins.
		sw.Music = music; introSound = sw.GetComponent<AudioSource>(); introSound.Play();
		intro = Make<IntroCutscene>(null, m.ScreenPanels[0].transform);
		intro.SoundSwitch = sw;
		// The video is five seconds long. The unheld intro test checks at 4.9 s and again 0.3 s
		// later, on either side of its end.
		intro.gameObject.AddComponent<VideoPlayer>().clip = new VideoClip { length = 5 };
		intro.gameObject.AddComponent<RawImage>();
		intro.SkipXform = Make<RectTransform>(null, t);
		// The skip fill starts at 0; the held test expects it to read 1 after 1.9 s.
		intro.SkipBack = Img(t); intro.Skip = Img(t); intro.Skip.fillAmount = 0;
		shop = Make<InAppMenu>(null, t); shop.CoinsText = Txt(t);
		shop.CoinReward = Txt(t).gameObject; shop.CoinReward.AddComponent<Animator>();
		ad = Make<MenuAd>(null, t);
		ad.Icon = Child(t, "Icon"); ad.Button = Make<Button>(null, t); ad.Highlight = Img(t); ad.TimerText = Txt(t); ad.GoldReward = Txt(t);
		// every skill's button (Outline, Sign inside) and description
		ui = Make<SkillTreeUI>(null, m.ScreenPanels[2].transform);
		var s = ui.transform;
		var skills = Resources.Load<SkillCollection>("Skills");
		// Each button and each description image is named after a skill from the "Skills"
		// resource, so tests can find them by that name.
		var names = Enumerable.Range(0, skills.Count).Select(i => skills[i].Name).ToArray();
		// On every button the Outline child starts disabled and the Sign child starts enabled.
		ui.Buttons = names.Select(n => { var b = Img(s, n); Img(b.transform, "Outline").enabled = false; Img(b.transform, "Sign"); return b; }).ToArray();
		ui.DescImage = names.Select(n => Img(s, n)).ToArray();
		ui.SkillMissionMessage = Img(s); ui.Coins = Txt(s); ui.PriceText = Txt(s); ui.BuyButton = Make<AnimatedButton>(null, s);
		mm = Make<MenuMission>(null, t);
		mm.RewardSprites = new Sprite[5].Select(_ => new Sprite()).ToArray();
		// Nineteen mission images named "0" to "18", each holding a Text child named "Text" that
		// shows its count.
		mm.MissionImages = Enumerable.Range(0, 19).Select(i => { var r = Make<RectTransform>("" + i, t); Txt(r).name = "Text"; return r.gameObject; }).ToArray();
		mm.DoneImages = Three(i => Img(t));
		mm.BuyButtons = Three(i => Make<AnimatedButton>(null, t).gameObject);
		mm.PriceTexts = Three(i => Txt(t));
		// All three images share one RectTransform.
		mm.Image1 = mm.Image2 = mm.Image3 = Make<RectTransform>(null, t);
		mm.RewardImage = Img(t); mm.GroupIndexText = Txt(t);
		tf = Make<Textfield>(null, t); tf.TempText = Txt(t);
	}

	[Fact]
	public void StartShowsSavedStateWithoutServerAndButtonsWork()
	{
		SaveData.Coins = 150; SaveData.SoundEnabled = false; SaveData.InputType = 1; SaveData.ShopTutorialPassed = true;
		// Console.Error is redirected while Host.Verbose is on, so exception text logged during
		// startup ends up in log. It is restored before the assert.
		var err = Console.Error; var log = new System.IO.StringWriter(); Console.SetError(log); Host.Verbose = true;
		// A real second of wall time passes, then three more frames run.
		Menu(); System.Threading.Thread.Sleep(1000); Host.Frame(3);
		Host.Verbose = false; Console.SetError(err);
		Assert.DoesNotContain("Exception", log.ToString());
		Assert.Equal("MainPanel 150", Screen + " " + m.CoinText.text);
		// Saved sound off shows SoundDisabled, and saved input type 1 shows Touch and hides Tilt.
		Assert.True(m.SoundDisabled.enabled && !m.SoundEnabled.enabled && m.MusicEnabled.enabled && m.Touch.enabled && !m.Tilt.enabled);
		Assert.True(m.ShopButton.Interactable && m.ShopNotification.activeSelf && m.ShopNotification2.activeSelf
			&& m.LeagueTutorial.activeSelf && m.LeagueButton.Interactable && SaveData.ShowLeagueButton);
		// Sound is switched back on, music is switched off, and input goes to type 0.
		m.OnClickSound(); m.OnClickMusic(); m.SetInputType(0);
		Assert.True(SaveData.SoundEnabled && !SaveData.MusicEnabled && m.MusicDisabled.enabled && !m.MusicEnabled.enabled);
		m.Mixer.GetFloat("MusicVolume", out var v);
		// Turning music off is expected to set the mixer's MusicVolume to float.MinValue.
		Assert.True(v == float.MinValue && SaveData.InputType == 0 && m.Tilt.enabled && !m.Touch.enabled);
		m.VersionPopup.SetActive(true);
		m.OnClickRate(); m.OnClickVersion();
		// Rate and version each open a URL ending in "id=" plus the app identifier, so two such
		// URLs are expected.
		Assert.True(SaveData.RateDiscarded && !m.VersionPopup.activeSelf && Host.OpenedURLs.Count(u => u.EndsWith("id=" + Application.identifier)) == 2);
		m.LockUI(true); m.NoInternet();
		Assert.True(LockImage.enabled && m.transform.Find("NoInternet").GetComponent<Animator>().Triggers.Contains("Play"));
	}

	[Fact]
	public void PlayGoesThroughLoadingAndResetClearsData()
	{
		Menu();
		// A registered player gets the score-submit popup rather than leaving the menu.
		SaveData.IsRegistered = true;
		m.PlayGame();
		Assert.True(m.ScoreSubmitPopup.activeSelf);
		SaveData.IsRegistered = false;
		// An unregistered player goes straight to Game with ForceTutorial off.
		m.PlayGame(); Host.Frame();
		Assert.True(!GameManager.ForceTutorial && Scene == "Game");
		Menu();
		m.PlayTutorial(); Host.Frame();
		Assert.True(GameManager.ForceTutorial && Scene == "Game");
		Menu(); SaveData.Coins = 5;
		// Reset zeroes the coins and reloads MainMenu.
		m.ResetAllData(); Host.Frame();
		Assert.True(SaveData.Coins == 0 && Scene == "MainMenu");
	}

	[Theory, InlineData(false), InlineData(true)]
	public void IntroSkipsAtClipEndOrWhenHeldThenMusicPlays(bool hold)
	{
		Menu(false);
		// The pointer is held down on the intro from the start.
		if (hold) Host.PointerDown(intro.gameObject, Vector2.zero);
		// Held, the intro should still be showing just before two seconds, with the skip fill
		// full. Unheld, it should still be showing just before the five-second clip ends.
		Host.RunSeconds(hold ? 1.9f : 4.9f);
		Assert.True(Screen == "Comic" && introSound.isPlaying && !music.isPlaying && intro.Skip.fillAmount == (hold ? 1 : 0));
		Host.RunSeconds(0.3f);
		Assert.True(Screen == "MainPanel" && music.isPlaying && !introSound.isPlaying);
		// Four seconds later SwitchMusic has swapped the clip to "Loop".
		Host.RunSeconds(4);
		Assert.Equal("Loop", music.clip.name);
		// Reopening the menu through Loading keeps the music playing and does not restart the
		// intro sound.
		Menu();
		Assert.True(music.isPlaying && !introSound.isPlaying);
	}

	[Fact]
	public void CoinChangesAreSavedAndShown()
	{
		Menu();
		string Shown() => m.CoinText.text + " " + m.CoinReward.text + " " + shop.CoinsText.text + " " + shop.CoinReward.GetComponent<Text>().text;
		// Starting from zero, both coin texts show 50 and both reward texts show "+ 50".
		Shop.AddCoins(50);
		Assert.Equal("50 + 50 50 + 50", Shown());
		Assert.Equal("Base Layer.RewardPositive", m.CoinReward.GetComponent<Animator>().State);
		Shop.SpendCoins(20);
		// 50 minus 20 leaves 30, and the reward shows -20. StartsWith leaves the shop's reward
		// text unchecked.
		Assert.StartsWith("30 30 -20 30", SaveData.Coins + " " + Shown());
	}

	void Tree()
	{
		Menu();
		m.GoToScreen("SkillTreePanel");
		Host.Frame();
	}
	/// <summary>
	/// Finds the child image of the object named after the skill, by default its Sign.
	/// </summary>
	static Image Part(string skill, string n = "Sign") => GameObject.Find(skill).transform.Find(n).GetComponent<Image>();
	void Buy(string n) { ui.SelectSkill(GameObject.Find(n)); ui.BuySelected(); }
	/// <summary>
	/// Names of the buttons whose Sign is enabled, in Buttons order and separated by spaces.
	/// </summary>
	string Signs() => string.Join(" ", ui.Buttons.Where(b => Part(b.name).enabled).Select(b => b.name));

	[Fact]
	public void BuyingSkillsSpendsCoinsAndMovesTheSigns()
	{
		// The run spends all 1600 coins: MoveSpeed1 costs 100, leaving 1500, and ShieldX2 plus
		// KillHazard take exactly that.
		SaveData.Coins = 1600; SaveData.MissionGroupIndex = 2;
		Tree();
		Assert.Equal("MoveSpeed1", Signs());
		ui.SelectSkill(GameObject.Find("MoveSpeed1"));
		// Selecting a skill hides every Sign and shows its Outline, price and description.
		Assert.True(ui.PriceText.text == "100" && Part("MoveSpeed1", "Outline").enabled && ui.BuyButton.Interactable && Signs() == ""
			&& ui.DescImage.Single(d => d.gameObject.activeSelf).name == "MoveSpeed1");
		ui.BuySelected();
		// After the first buy, the bought button is fully opaque and the next one is drawn at 0.25
		// alpha.
		Assert.True(ui.Coins.text == "1500" && !ui.BuyButton.Interactable && !SaveData.FirstSkill && ui.Buttons[0].color.a == 1 && ui.Buttons[1].color.a == 0.25f);
		Assert.Equal("Magnet ShieldX2", Signs());
		Buy("ShieldX2");
		Assert.True(SaveData.FirstSkill && !SaveData.FirstSkillBranch && !Part("MoveSpeed1", "Outline").enabled);
		Assert.Equal("Magnet KillHazard", Signs());
		Buy("KillHazard");
		Assert.True(SaveData.FirstSkillBranch && SaveData.Coins == 0 && Signs() == "");
	}

	[Fact]
	public void BuyNeedsParentCoinsAndMissionBuff()
	{
		// MoveSpeed1 is already owned, and only mission group 1's buff is reached.
		SaveData.Coins = 1200; SaveData.MissionGroupIndex = 1; SaveData.UnlockSkill("MoveSpeed1", true);
		Tree();
		// Selects each skill in turn and keeps those for which the buy button is interactable.
		string Buyable() => string.Join(" ", new[] { "MoveSpeed1", "Magnet", "KillHazard", "ShieldX2" }.Where(n => { ui.SelectSkill(GameObject.Find(n)); return ui.BuyButton.Interactable; }));
		Assert.Equal("Magnet True", Buyable() + " " + ui.SkillMissionMessage.enabled);
		SaveData.Coins = 299;
		// Magnet is buyable at 1200 coins but not at 299, so its price is above 299.
		Assert.Equal("", Buyable());
	}

	[Fact]
	public void MissionsBuyAtRisingPriceAndWrapToNextBadge()
	{
		// Ten missions have been bought before, and group 4 is the last one shown before the wrap.
		SaveData.Coins = 870; SaveData.MissionGroupIndex = 4; SaveData.MissionBuyCount = 10;
		Menu();
		// Shows the group number, then each active mission image as name=count, then the third
		// price, then the index of the reward sprite.
		string Shown() => mm.GroupIndexText.text + ":" + string.Join(" ", mm.MissionImages.Where(g => g.activeSelf).Select(g => g.name + "=" + g.GetComponentInChildren<Text>().text)) + " " + mm.PriceTexts[2].text + " r" + Array.IndexOf(mm.RewardSprites, mm.RewardImage.sprite);
		Assert.Equal("5:0=300 9=3 11=2 196 r4", Shown());
		mm.BuyMisson(1);
		// 870 minus 674 means this mission cost 196, and the next price is 210.
		Assert.True(SaveData.Coins == 674 && mm.DoneImages[1].enabled && !mm.BuyButtons[1].GetComponent<AnimatedButton>().Interactable && mm.PriceTexts[0].text == "210");
		mm.BuyMisson(0); mm.BuyMisson(2);
		// The last two buys take 435 coins and leave 239. The display wraps to group 1 with reward
		// 0 and a price of 240.
		Assert.Equal("1:0=50 7=5 12=3 240 r0", Shown());
		Assert.True(SaveData.Coins == 239 && SaveData.BadgeIndex == 1 && !mm.DoneImages.Any(d => d.enabled));
		mm.BuyMisson(0);
		// 239 coins cannot pay the 240 price, so nothing changes.
		Assert.True(SaveData.Coins == 239 && !SaveData.IsMissionDone(0));
	}

	[Fact]
	public void MenuAdCountsDownAndLocksMenuWhileShown()
	{
		// The last ad was seen 19 minutes ago, so the countdown starts at 0:59.
		SaveData.TutorialPassed = true; SaveData.LastTimeAdSeen = DateTime.Now.AddMinutes(-19);
		SaveData.UnlockSkill("Magnet", true);
		Menu();
		Assert.Equal("0:59 24 False False", ad.TimerText.text + " " + ad.GoldReward.text + " " + ad.Button.interactable + " " + ad.Icon.activeSelf);
		Host.RunSeconds(60);
		Assert.True(ad.Button.interactable && ad.Highlight.enabled && ad.Icon.activeSelf && !ad.TimerText.enabled);
		// With time scale 0, the lock is still expected to clear between 9.9 and 10.1 seconds.
		Time.timeScale = 0;
		ad.ShowMenuAd();
		Host.RunSeconds(9.9f); Assert.True(LockImage.enabled);
		Host.RunSeconds(0.2f); Assert.False(LockImage.enabled);
	}

	[Fact]
	public void TextfieldShowsWhatIsTyped()
	{
		Menu();
		tf.GetComponent<InputField>().text = "سلام";
		// The typed text is expected back in TempText as PersianMaker.ToPersian of it.
		Assert.Equal(PersianMaker.ToPersian("سلام"), tf.TempText.text);
	}

	const string S = "SkillTreePanel";
	/// <summary>
	/// Columns: opened later, forced page, shop tutorial passed, expected page, expected skill tree
	/// tutorial.
	/// </summary>
	[Theory]
	[InlineData(false, null, false, "Comic", false)]
	[InlineData(false, S, false, S, true)]
	[InlineData(true, null, false, "MainPanel", false)]
	[InlineData(true, S, false, S, true)]
	[InlineData(true, S, true, S, false)]
	public void FirstRunOpensTheIntroLaterTheMenuOrForcedPage(bool later, string page, bool shopPassed, string screen, bool tutorial)
	{
		SaveData.ShopTutorialPassed = shopPassed;
		Menu(later, page);
		// ShopButton.Interactable must match the saved shop tutorial flag.
		Assert.Equal(screen + tutorial + shopPassed, Screen + m.SkillTreeTutorial.activeSelf + m.ShopButton.Interactable);
		// After a load through Loading, ForcePage is expected to be cleared.
		Assert.False(m.ShopNotification.activeSelf || m.LeagueButton.Interactable || later && MainMenu.ForcePage != null);
	}
}
