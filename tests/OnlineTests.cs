// issue 8: online: ObrarexService against the server stand-in, the league login, version check, score submission, league popups
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ObrarexService;

// servers of game version 11 and 10, then a dead address
public class Servers : IDisposable
{
    readonly Process[] _p = { Start(11), Start(10) };
    public readonly string[] Urls;

    /// <summary>
    /// ReadLine blocks until each process writes its first line, and the URL is that line's fifth
    /// space-separated word. A third URL points at a newly picked port where nothing here starts a
    /// server.
    /// </summary>
    public Servers() => Urls = _p.Select(p => p.StandardOutput.ReadLine().Split(' ')[4]).Append("http://127.0.0.1:" + Port() + "/").ToArray();

    static Process Start(int version) =>
        Process.Start(new ProcessStartInfo("dotnet", $"\"{AppContext.BaseDirectory}GameServer.dll\" {Port()} {version}") { RedirectStandardOutput = true });

    static int Port()
    {
        // Port 0 lets the system choose a free loopback port. The listener is disposed at the end
        // of the method, freeing the port again.
        using var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        return ((IPEndPoint)l.LocalEndpoint).Port;
    }

    public void Dispose() { foreach (var p in _p) p.Kill(); }
}

/// <summary>
/// xUnit shares one Servers across all tests in this class, but it builds a new OnlineTests for
/// each test.
/// </summary>
public class OnlineTests : TestWorld, IClassFixture<Servers>
{
    readonly string[] _urls;
    /// <summary>
    /// A fresh id for every test, so accounts made on the shared servers do not collide.
    /// </summary>
    readonly string _id = Guid.NewGuid().ToString("N");
    readonly ObrarexService _service;
    string _fail;

    public OnlineTests(Servers s)
    {
        _urls = s.Urls;
        SystemInfo.deviceUniqueIdentifier = _id;
        // Point(1) makes the version 10 server the default.
        _service = UnityEngine.Object.Instantiate(Resources.Load<ObrarexService>("ObrarexServices"));
        Point(1);
    }

    /// <summary>
    /// 0 is the version 11 server, 1 the version 10 server, and 2 the address with no server.
    /// </summary>
    void Point(int server) => _service.serverAddress = _urls[server];

    static bool Wait(Func<bool> done, double seconds = 10)
    {
        var clock = Stopwatch.StartNew();
        // Runs frames with a 1 ms sleep between them until done or the timeout, then returns the
        // final state.
        while (!done() && clock.Elapsed.TotalSeconds < seconds) { Host.Frame(); System.Threading.Thread.Sleep(1); }
        return done();
    }

    T Ask<T>(Action<Action<T>, Action<string>> call)
    {
        T result = default; var done = false; _fail = null;
        // Both callbacks end the wait. A failure stores its message in _fail and leaves the result
        // at its default.
        call(r => { result = r; done = true; }, e => { _fail = e; done = true; });
        Assert.True(Wait(() => done));
        return result;
    }

    /// <summary>
    /// Passes only when the failure callback answered.
    /// </summary>
    void Fails<T>(Action<Action<T>, Action<string>> call) { Ask(call); Assert.NotNull(_fail); }

    PlayerData Guest(string id)
    {
        Ask<bool>((y, n) => RegisterAsGuest(id, y, n));
        // Registers the id as a guest first, then logs in as it.
        return Ask<PlayerData>((y, n) => LoginAsguest(id, y, n));
    }

    void Set(string key, string value) => Ask<string>((y, n) => Set_Value(key, value, "1", y, n));

    // one object per public field the scene wires; GameObjects start hidden
    static T Wire<T>(T c) where T : Component
    {
        // Only public instance fields that are still null and hold a GameObject or Component type
        // are filled. Each gets a child named after the field: GameObject fields receive the child
        // itself, left inactive, and component fields receive a new component on an active child.
        foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            if (f.GetValue(c) == null && (f.FieldType == typeof(GameObject) || f.FieldType.IsSubclassOf(typeof(Component))))
            {
                var go = Child(c.transform, f.Name);
                f.SetValue(c, f.FieldType == typeof(GameObject) ? go : (object)go.AddComponent(f.FieldType));
                go.SetActive(f.FieldType != typeof(GameObject));
            }
        return c;
    }

    PreGamePopup Menu()
    {
        PreGamePopup p = null;
        Host.RegisterScene("Loading", () => Make<Loading>());
        Host.RegisterScene("Game", () => new GameObject());
        Load("MainMenu", () =>
        {
            Make<Timer>();
            Make<AudioManager>().Mixer = new AudioMixer();
            var menu = Make<MainMenu>();
            menu.Mixer = new AudioMixer();
            menu.ScreenPanels = new[] { Child(menu.transform, "InAppPanel") };
            menu.ScreenPanels[0].SetActive(false);
            // The popup is wired first and the menu last, so fields already set on the menu, such
            // as ScoreSubmitPopup, keep their objects.
            menu.ScoreSubmitPopup = (p = Wire(Make<PreGamePopup>("ScoreSubmitPopup", menu.transform))).gameObject;
            p.Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            p.CurveRemap = new CurveRemap01(0, 10, 0, 1000);
            // Price goes under the TicketButton that Wire created.
            Make<Text>("Price", p.TicketButton.transform);
            p.gameObject.SetActive(false);
            Wire(menu);
        });
        return p;
    }

    PromotionPopup Promotion()
    {
        PromotionPopup p = null;
        Func<int, Sprite[]> sprites = n => Enumerable.Range(0, n).Select(i => new Sprite()).ToArray();
        Func<GameObject[]> stars = () => new[] { new GameObject(), new GameObject(), new GameObject() };
        Host.Build(() =>
        {
            var lm = Make<LeagueManager>();
            lm.AvatarSprite = sprites(3); lm.BadgeSprites = sprites(5); lm.BorderSprites = sprites(6);
            // One star count per division, matching the four division sprites.
            lm.DivisionSprite = sprites(4); lm.DivisionStarCount = new[] { 3, 1, 2, 1 };
            lm.PromotionPopup = p = Wire(Make<PromotionPopup>());
            p.PrevStars = stars(); p.NextStars = stars();
            p.gameObject.SetActive(false);
        });
        return p;
    }

    /// <summary>
    /// Server 0 is newer and offers an update, server 1 does not, and server 2 never answers, so
    /// registration only succeeds for servers below 2.
    /// </summary>
    [Theory, InlineData(0, true), InlineData(1, false), InlineData(2, false)]
    public void MenuStartLogsInAndOffersOnlyAHigherVersion(int server, bool offered)
    {
        Point(server);
        Menu();
        var v = MainMenu.Instance.VersionPopup;
        // Waits at most two seconds; when no popup is offered this simply runs out.
        Wait(() => v.activeSelf, 2);
        Assert.Equal((offered, server < 2), (v.activeSelf, SaveData.IsRegistered));
    }

    [Theory, InlineData(600, 0), InlineData(600, 5), InlineData(499, 0)]
    public void PlayGamePaysWithCoinsOrTicketsOrShowsNoMoneyAndShop(int coins, int tickets)
    {
        SaveData.IsRegistered = SaveData.ScoreSubmitTutorial = true;
        SaveData.SubmitCount = 5; SaveData.Coins = coins; SaveData.Tickets = tickets;
        var p = Menu();
        MainMenu.Instance.PlayGame();
        // At five submits the cost is 500, and the ticket button shows only when there are
        // tickets.
        Assert.Equal(("500", tickets > 0), (p.CoinCostText.text, p.TicketButton.gameObject.activeSelf));
        if (tickets > 0) p.OnPressTicket(); else p.OnPressYes();
        var paid = coins == 600;
        // 600 coins can pay: the submit flag is set and the count goes from 5 to 6. With 499
        // coins, NoMoney is shown instead.
        Assert.Equal((paid, !paid, paid ? 6 : 5), (GameManager.SubmitScoreThisGame, p.NoMoney.activeSelf, SaveData.SubmitCount));
        // Paying with coins leaves 600 minus 500, which is 100; using a ticket or failing to pay
        // leaves the coins unchanged.
        Assert.Equal((tickets > 0 || !paid ? coins : 100, 0), (SaveData.Coins, SaveData.Tickets));
        Host.Frame(2);
        Assert.Equal(paid ? "Game" : "MainMenu", SceneManager.GetActiveScene().name);
        if (paid) return;
        p.GotoShop();
        // GotoShop switches to the InAppPanel page.
        Assert.True(MainMenu.Instance.ScreenPanels[0].activeSelf);
    }

    [Theory]
    [InlineData(0, 0, "", 0)]
    [InlineData(5, 2, "MoveSpeed1 Magnet", 500 + 1500 + 83)]
    [InlineData(20, 9, "MoveSpeed1", 1000 + 3500 + 27)]
    public void CostFollowsCurveBadgeAndSkillsAndFirstIsRefunded(int submits, int badge, string skills, int cost)
    {
        SaveData.IsRegistered = true;
        SaveData.SubmitCount = submits; SaveData.BadgeIndex = badge;
        foreach (var s in skills.Split(' ')) SaveData.UnlockSkill(s, true);
        var p = Menu();
        MainMenu.Instance.PlayGame();
        // After PlayGame, the coins are expected to equal the shown cost, and the popup shows its
        // tutorial with No disabled.
        Assert.Equal((cost.ToString(), cost), (p.CoinCostText.text, SaveData.Coins));
        Assert.Equal((true, false), (p.Tutorial.activeSelf, p.No.Interactable));
    }

    [Fact]
    public void LoginSendsTheSubmittedScoreAndShowsThePromotion()
    {
        SaveData.SubmitScoreAccum = 1500; SaveData.BestScore = 700;
        var p = Promotion();
        Assert.True(Ask<bool>(LeagueManager.TryLogin));
        // Login registers the player, sends the accumulated score and zeroes it, and stores
        // division position 2.
        Assert.Equal((true, 0, 2), (SaveData.IsRegistered, SaveData.SubmitScoreAccum, SaveData.DivisionPosition));
        Assert.Equal((1500, 700), (playerData.GetInt("score"), playerData.GetInt("BestScore")));
        // The promotion popup opens for a move from division 1 to division 2.
        Assert.Equal((true, 1, 2), (p.gameObject.activeSelf, p.PrevDivision, p.NextDivision));
        Point(2);
        // With no server answering, TryLogin reports false through success rather than through the
        // failure callback.
        Assert.False(Ask<bool>(LeagueManager.TryLogin));
        Assert.Null(_fail);
    }

    [Fact]
    public void PlayerPopupShowsOwnSavedDataOrServerFields()
    {
        Promotion();
        var lm = LeagueManager.Instance;
        var v = Wire(Make<LeaguePlayerPopup>());
        // Creates another guest first, sets its fields, and renames it, keeping its returned data
        // in other.
        Guest("o" + _id);
        Set("BestScore", "900"); Set("AvatarIndex", "2"); Set("BadgeIndex", "7");
        var other = Ask<PlayerData>((y, n) => ChangePlayerInfo("name", "Reza", y, n));
        var own = Guest(_id);
        SaveData.Username = "Me"; SaveData.BestScore = 1234; SaveData.AvatarIndex = 1;
        // For the player's own account the popup reads SaveData rather than the server fields, and
        // it shows no badge.
        v.SyncPlayerPopup(own);
        Assert.Equal(("Me", "1234", false), (v.Name.text, v.BestScore.text, v.Badge.enabled));
        Assert.Equal((lm.AvatarSprite[1], lm.BorderSprites[0]), (v.Avatar.sprite, v.Border.sprite));
        v.SyncPlayerPopup(other);
        Assert.Equal(("Reza", "900", true), (v.Name.text, v.BestScore.text, v.Badge.enabled));
        Assert.Equal((lm.AvatarSprite[2], lm.BadgeSprites[4], lm.BorderSprites[5]), (v.Avatar.sprite, v.Badge.sprite, v.Border.sprite));
    }

    /// <summary>
    /// Each row gives the divisions, whether it is a promotion, the first lit star before and the
    /// last lit star after.
    /// </summary>
    [Theory, InlineData(1, 3, true, 2, 1), InlineData(3, 2, false, 1, 0)]
    public void PromotionShowsBothDivisionsAndClosesAfterFiveSeconds(int prev, int next, bool promoted, int prevStar, int nextStar)
    {
        var p = Promotion();
        var lm = LeagueManager.Instance;
        p.PrevDivision = prev; p.NextDivision = next;
        // With time scale 0, the popup must still close between 4.9 and 5.1 seconds.
        Time.timeScale = 0;
        p.gameObject.SetActive(true);
        Assert.Equal((promoted, !promoted, "Play"), (p.PromoteText.activeSelf, p.DemoteText.activeSelf, p.Animator.Triggers.Single()));
        // Division numbers start at 1, so each sprite index is the division minus 1.
        Assert.Equal((lm.DivisionSprite[prev - 1], lm.DivisionSprite[next - 1]), (p.PrevImage.sprite, p.NextImage.sprite));
        Assert.Equal((prevStar, nextStar), (Array.FindIndex(p.PrevStars, s => s.activeSelf), Array.FindLastIndex(p.NextStars, s => s.activeSelf)));
        Host.RunSeconds(4.9f);
        Assert.True(p.gameObject.activeSelf);
        Host.RunSeconds(0.2f);
        Assert.False(p.gameObject.activeSelf);
    }

    [Fact]
    public void GuestAndUserAccounts()
    {
        Assert.False(Ask<bool>((y, n) => ExistGuest(_id, y, n)));
        Assert.True(Ask<bool>((y, n) => RegisterAsGuest(_id, y, n)));
        // Logging in as an id that was never registered fails.
        Fails<PlayerData>((y, n) => LoginAsguest("x" + _id, y, n));
        Assert.Equal(_id, Ask<PlayerData>((y, n) => LoginAsguest(_id, y, n)).userInfo.username);
        Assert.True(Ask<bool>((y, n) => SignUp("Ali", "u" + _id, "", "pw", y, n)));
        Assert.True(Ask<bool>((y, n) => Register("Sara", "s" + _id, "", "pw2", y, n)));
        Assert.True(Ask<bool>((y, n) => ExistUser("s" + _id, y, n)));
        Assert.Equal("Ali", Ask<PlayerData>((y, n) => Login("u" + _id, "pw", y, n)).userInfo.name);
        Assert.Equal("Sara", Ask<PlayerData>((y, n) => Login("s" + _id, "pw2", y, n, true)).userInfo.name);
        Fails<PlayerData>((y, n) => Login("s" + _id, "bad", y, n));
        // Replacing the fetch_user_info route's path makes a login with the right password fail as
        // well.
        _service.routes[_service.routes.FindIndex(r => r.name == "fetch_user_info")] = new Route { name = "fetch_user_info", path = "none" };
        Fails<PlayerData>((y, n) => Login("u" + _id, "pw", y, n));
    }

    [Fact]
    public void CallsWithoutTheOptionalCallbacksRunThrough()
    {
        var err = Console.Error; var log = new System.IO.StringWriter(); Console.SetError(log); Host.Verbose = true;
        // Calls made without callbacks, with their log captured to look for exceptions.
        RegisterAsGuest("o" + _id);
        Guest(_id);
        RegisterToLeague("1"); GetLeaderBoard("1"); GetLeaderBoardPlayers("1");
        // Waits up to two seconds for any exception text and normally times out.
        Wait(() => log.ToString().Contains("Exception"), 2);
        Ask<Devision>((y, n) => GetMyDivision("1", y, n));
        Assert.True(_fail == null && Ask<bool>((y, n) => ExistGuest("o" + _id, y, n)));
        Host.Verbose = false; Console.SetError(err);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void PlayerFieldsChangeOnTheServerAndLeaderboardsSortByThem()
    {
        // A second player with BestScore 5 gives the leaderboard two entries.
        Guest("o" + _id);
        Set("BestScore", "5");
        Guest(_id);
        // +5 then -2 leaves coins at 3.
        Ask<string>((y, n) => Inc_Value("coins", 5, "1", y, n));
        Ask<string>((y, n) => Dec_Value("coins", 2, "1", y, n));
        Set("BestScore", "900000");
        Ask<PlayerData>((y, n) => ChangePlayerInfo("name", "Reza", y, n));
        Fails<string>((y, n) => Set_Value("nofield", "1", "1", y, n));
        var p = Ask<PlayerData>((y, n) => LoginAsguest(_id, y, n));
        Assert.Equal(("Reza", 3, 900000), (p.userInfo.name, p.GetInt("coins"), p.GetInt("BestScore")));
        var board = Ask<LeaderBoard>((y, n) => GetLeaderBoard("1", 0, 0, y, n));
        // The board sorts by BestScore, so the player with 900000 comes first.
        Assert.Equal(("BestScore", _id), (board.info.sortBy, board.players[0].userInfo.username));
        Assert.Equal(2, Ask<LeaderBoardInfo[]>((y, n) => GetAllLeaderBoardInfo("1", y, n)).Length);
        Fails<LeaderBoardInfo>((y, n) => GetLeaderBoardInfo("9", y, n));
        // An unknown authorization makes refreshing the player's data fail.
        WebService.SetAuthorization("unknown");
        Fails<PlayerData>(RefreshPlayerData);
    }

    [Fact]
    public void LeaguesAndDivisions()
    {
        Guest(_id);
        // Asking for your division fails before you register to the league.
        Fails<Devision>((y, n) => GetMyDivision("1", y, n));
        Assert.True(Ask<bool>((y, n) => RegisterToLeague("1", y, n)));
        Ask<string>((y, n) => Inc_Value("score", 6000, "1", y, n));
        // A score of 6000 places the player in division position 3.
        Assert.Equal(3, Ask<Devision>((y, n) => GetMyDivision("1", y, n)).position);
        var league = Ask<League>((y, n) => GetLeague("1", y, n));
        Assert.Equal((4, 1), (league.divisions.Count, Ask<League[]>(GetAllLeague).Length));
        Assert.Equal("Silver", Ask<Devision>((y, n) => GetDivision("1", "2", y, n)).name);
        Assert.Contains("Diamond", Ask<string>((y, n) => GetAllDivision("1", y, n)));
        Assert.Contains(Ask<PlayerData[]>((y, n) => GetTopLeaguePlayers("1", 100, y, n)), p => p.userInfo.username == _id);
        // Everyone in the player's own division has position 3.
        Assert.Equal(new[] { 3 }, Ask<PlayerData[]>((y, n) => GetMyDivisionPlayer("1", y, n)).Select(p => p.divisionProgress.GetInt("position")).Distinct());
        Fails<League>((y, n) => GetLeague("7", y, n));
    }

    [Fact]
    public void ServerTestAndGameVersion()
    {
        // TestServer on the default server answers with text containing "ok".
        Assert.Contains("ok", Ask<string>(TestServer));
        Point(0);
        Assert.Equal("11", Ask<string>(GetGameVersion));
        // Against the address with no server, both calls fail.
        Point(2);
        Fails<string>(TestServer);
        Fails<string>(GetGameVersion);
    }
}
