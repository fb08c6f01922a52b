// issue 7: the daily reward
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static DailyRewardManager;
using static DailyRewardItem;

/// <summary>
/// Each test sets SaveData, builds a MainMenu scene by hand through Build, steps frames with
/// Host.Frame, then checks SaveData, PlayerPrefs and the state of the menu and button.
/// </summary>
public class DailyRewardTests : TestWorld
{
    DailyRewardManager man;
    DailyRewardMenu menu;
    DailyRewardButton button;
    Text time;
    GameObject ready;

    /// <summary>
    /// (BindingFlags)36 is Instance | NonPublic (4 + 32), so this writes private instance fields by
    /// name; GetField only searches the object's runtime type, so a private field declared on a
    /// base class is not found.
    /// </summary>
    static void Set(object o, string f, object v) => o.GetType().GetField(f, (BindingFlags)36).SetValue(o, v);
    /// <summary>
    /// Gives the millisecond timestamp h hours before now; for example, Ago(22.01) is now minus
    /// 79,236,000 ms.
    /// </summary>
    static long Ago(double h) => TimeHelper.GetCurrentTimeMillis() - (long)(h * 3600000);
    /// <summary>
    /// Min equals Max, so the amount is always exactly n, and the ad multiplier is fixed at 2; the
    /// avatar list holds index 0 and a fancy index 3 with weight 1e-3, which FancyAvatarWeights
    /// expects to find unchanged afterwards.
    /// </summary>
    static AwardData Award(DailyRewardItem t, int n = 7) => new AwardData { ItemType = t, Min = n, Max = n, MinMultiplierAd = 2, MaxMultiplierAd = 2,
        AvatarData = new[] { new AvatarData { avatarIndex = 0 }, new AvatarData { avatarIndex = 3, fancy = true, weight = 1e-3f } } };

    /// <summary>
    /// h is how many hours ago the last claim was; SaveData is set before the scene is built, and
    /// the single Host.Frame at the end lets the button show its state before any test asserts.
    /// </summary>
    void Build(double h = 0, bool tutorial = true, int n = 7)
    {
        SaveData.LeagueTutorialPassed = tutorial;
        SaveData.DailyRewardLastClaim = Ago(h);
        Load("MainMenu", () =>
        {
            man = Make<DailyRewardManager>();
            var day = new DayAwardData { Awards = new[] { Award(Coin, n), Award(Ticket, n), Award(Avatar) } };
            // Both days share one DayAwardData instance, so the manager's two days offer the same
            // three awards: coins, tickets and an avatar.
            Set(man, "Data", new[] { day, day });
            menu = Make<DailyRewardMenu>();
            menu.Days = new DayChoiceItem[2];
            for (int i = 0; i < 2; i++)
            {
                var d = menu.Days[i] = Make<DayChoiceItem>(null, menu.transform);
                Set(d, "m_CanvasGroup", d.gameObject.AddComponent<CanvasGroup>());
                Set(d, "m_DayText", Make<Text>(null, d.transform));
            }
            var go = new GameObject();
            go.SetActive(false);
            var p = menu.GamePopup = go.AddComponent<PreGamePopup>();
            // A curve with a single key evaluates to 100 at every time.
            p.Curve = new AnimationCurve(new Keyframe(0, 100));
            p.CurveRemap = new CurveRemap01(0, 1, 0, 1);
            menu.AwardPanel = Child(menu.transform, "Award");
            menu.CountText = Make<Text>(null, menu.transform);
            menu.VideoCountText = Make<Text>(null, menu.transform);
            menu.VideoTypeText = Make<Text>(null, menu.transform);
            menu.gameObject.SetActive(false);
            button = Make<DailyRewardButton>();
            button.gameObject.AddComponent<Button>();
            Set(button, "m_DailyRewardManager", man);
            Set(button, "m_DailyRewardMenu", menu);
            Set(button, "m_TimeText", time = Make<Text>(null, button.transform));
            Set(button, "m_ReadyRoot", ready = Child(button.transform, "Ready"));
        });
        Host.Frame();
    }

    [Fact]
    public void ButtonCountsDownThenOpensMenu()
    {
        // If the wait is 24 hours, a claim 22.01 hours ago leaves 1.99 h, which is 1 h 59.4 min,
        // so the text is 1:59.
        Build(22.01);
        Assert.Equal("1:59", time.text);
        Assert.False(ready.activeSelf || !time.enabled || button.GetComponent<Button>().interactable);
        menu.Init(man);
        Assert.False(menu.gameObject.activeSelf);
        // Moving the last claim past 24 hours and running one frame turns the button ready with no
        // other call.
        SaveData.DailyRewardLastClaim = Ago(24.01);
        Host.Frame();
        Assert.True(man.Ready && ready.activeSelf && !time.enabled && button.GetComponent<Button>().interactable);
        button.OnButtonClicked();
        Assert.True(menu.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(0, false, 500, 500, 3)]
    [InlineData(1, false, 300, 300, 3)]
    [InlineData(1, true, 7, 21, 1)]
    [InlineData(2, true, 7, 7, 1)]
    public void ClaimInTheMenu(int pick, bool video, int n, int got, int counter)
    {
        SaveData.DailyRewardDay = 2;
        SaveData.InAppPurchaseForDailyReward = true;
        SaveData.BadDailyRewardRemainingCounter = 2;
        // The last claim was 25 hours ago, so day 2's reward is ready.
        Build(25, true, n);
        menu.Init(man);
        // Clicking the first day leaves the award panel closed; only the second day opens it.
        Host.Click(menu.Days[0].gameObject);
        Assert.False(menu.AwardPanel.activeSelf);
        int s = 0;
        // Finds the first seed whose first Random.Range(0, 3) gives pick (the upper bound is
        // exclusive, so 0 to 2), then reseeds so the click below repeats that draw; the asserts
        // map 0 to coins, 1 to tickets and 2 to the avatar.
        do Random.InitState(++s); while (Random.Range(0, 3) != pick);
        Random.InitState(s);
        Host.Click(menu.Days[1].gameObject);
        Assert.True(menu.AwardPanel.activeSelf);
        // The avatar shows a count of "0"; coins and tickets show n.
        Assert.Equal(pick == 2 ? "0" : n + "", menu.CountText.text);
        if (video) menu.ClaimWithVideo(); else menu.Claim();
        // VideoTypeText names the award type, which picks the balance to check; for example, 7
        // tickets claimed with the video must give 21.
        Assert.Equal(got, menu.VideoTypeText.text == "Coin" ? SaveData.Coins : SaveData.Tickets);
        Assert.Equal(pick == 2, PlayerPrefs.GetInt("Avatar_0", 0) == 1);
        // The counter starts at 2 and must end at 3 after a plain claim and at 1 after a video
        // claim.
        Assert.Equal(counter, SaveData.BadDailyRewardRemainingCounter);
        Assert.Equal(3, SaveData.DailyRewardDay);
        // A claim moves the day from 2 to 3, restarts a wait of nearly 24 hours, clears the
        // purchase flag and closes the menu.
        Assert.True(man.RemainingTimeToReady.TotalHours > 23.9);
        Assert.False(SaveData.InAppPurchaseForDailyReward || man.Ready || menu.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(true, 48.1, true, 1)]
    [InlineData(false, 48.1, false, 5)]
    public void ReadyByElapsedDays(bool tutorial, double h, bool isReady, int day)
    {
        SaveData.DailyRewardDay = 5;
        Build(h, tutorial);
        Assert.Equal(isReady, man.Ready);
        Assert.Equal(day, SaveData.DailyRewardDay);
        Assert.Equal(tutorial, button.gameObject.activeSelf);
    }

    [Fact]
    public void Day30WrapsTo1()
    {
        SaveData.DailyRewardDay = 30;
        Build();
        // Claiming on day 30 must wrap to day 1, not 31.
        man.OnDailyRewardClaim();
        Assert.Equal(1, SaveData.DailyRewardDay);
    }

    [Theory]
    [InlineData(true, "", 0, 3)]
    [InlineData(false, "122", 0, 3)]
    [InlineData(false, "21", 0, 0)]
    [InlineData(true, "22", 5, 0)]
    public void FancyAvatarWeights(bool bought, string perf, int bad, int avatar)
    {
        SaveData.InAppPurchaseForDailyReward = bought;
        SaveData.PlayerPerformance = perf;
        SaveData.BadDailyRewardRemainingCounter = bad;
        Build();
        // The chained assignment sets both fields to 1e6, which is large enough that any boost
        // applied makes the fancy avatar all but certain.
        man.PaymentAvatarMultiplier = man.BadAvatarsAdditive = 1e6f;
        man.GoodPerformanceAvatarAdditive = 1000;
        // A fixed seed makes the avatar draw repeat on every run.
        Random.InitState(1);
        var data = man.AwardDatas[0].Awards[2];
        var loot = new DailyRewardLoot(man.AwardDatas[0], menu.GamePopup, man);
        var c = (AvatarAwardContent)loot.GenerateAward(data);
        // A second GenerateAward on the same data, followed by the weight assert, shows that the
        // boosts are not written back into AvatarData.
        loot.GenerateAward(data);
        Assert.Equal(new[] { 1f, 1e-3f }, data.AvatarData.Select(a => a.weight));
        c.Claim();
        Assert.Equal(avatar, c.AvatarIndex);
        // Winning fancy avatar 3 sets the bad-reward counter to 4; winning avatar 0 leaves it at
        // its starting value.
        Assert.Equal(avatar == 3 ? 4 : bad, SaveData.BadDailyRewardRemainingCounter);
    }
}
