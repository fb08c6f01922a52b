// issue 4 (part A): the torch and the score, losing and revive, hazards, pickups, magnet and heaven
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : TestWorld
{
    /// <summary>
    /// Every run test enters the game scene with the tutorial already marked as passed. It then
    /// advances one frame so the scene has had its first update before the test touches it. The
    /// wire callback lets a test set fields on the scene while it is being built.
    /// </summary>
    static GameScene Run(System.Action<GameScene> wire = null)
    {
        SaveData.TutorialPassed = true;
        var s = GameScene.Load(wire);
        Host.Frame();
        return s;
    }

    static void Pick(GameScene s, PickUpType t)
    {
        // Stands in for the player touching a pickup: a fresh PickUp of the given type gets a
        // trigger-enter against the player's collider.
        var p = Make<PickUp>(); p.Type = t;
        Host.TriggerEnter2D(p.gameObject, s.PlayerCollider);
    }

    /// <summary>
    /// One-sample clips that exist only to carry a name, because Played reports one-shot clips by
    /// their names.
    /// </summary>
    static AudioClip[] Clips(params string[] names) => names.Select(n => AudioClip.Create(n, 1, 1, 100, false)).ToArray();
    static IEnumerable<string> Played(GameScene s) => s.Audio.Source.OneShots.Select(c => c.name);

    [Fact]
    public void TorchBurnsAndScoreGrows()
    {
        // LastStand is the skill the shield check further down depends on once life is dropped to
        // a low value.
        SaveData.UnlockSkill("TorchBar2", true); SaveData.UnlockSkill("LastStand", true);
        var s = Run(); var g = s.Game;
        Pick(s, PickUpType.Score2X); Pick(s, PickUpType.TorchSlow);
        // After 25 frames with double score and the slowed torch both active, the score is
        // expected to read 4.
        Host.Frame(25);
        Assert.Equal(4, (int)g.Score);
        Assert.Equal(59.73f, g.Life, 4);
        // Five seconds later both timed pickups have run out, so the burn scale and the score
        // multiplier are back to 1.
        Host.RunSeconds(5);
        Assert.True(g.LifeBurnScale == 1 && g.Score2x == 1);
        // Dropping life to 5.01 is expected to raise the shield. Once the shield is cleared by
        // hand it stays off a frame later, and life keeps burning down from 4.99.
        g.Life = 5.01f; Host.Frame();
        Assert.True(s.Player.Shielded);
        s.Player.Shielded = false; Host.Frame();
        Assert.False(s.Player.Shielded);
        Assert.Equal(4.99f - 0.006f, g.Life, 4);
    }

    [Fact]
    public void LosingOpensReviveThenGameOver()
    {
        SaveData.Coins = 100; SaveData.BestScore = 50; SaveData.UnlockSkill("BodyInsurance", true);
        var s = Run(); var g = s.Game;
        // A spare life saver is spent before any revive. At zero life, one frame later the counter
        // falls to 0 and life is set back to 10.
        g.LifeSaverCount = 1; g.Life = 0;
        Host.Frame();
        Assert.True(g.LifeSaverCount == 0 && g.Life == 10);
        // Without a saver the loss pauses the game, ends it and opens the revive panel.
        g.Coin = 100; g.Life = 0;
        Host.Frame();
        Assert.True(g.Pause && g.GameEnded && s.Revive.gameObject.activeSelf);
        // The expected numbers put this revive at 150. The wallet's 100 goes first, and the
        // remaining 50 comes out of the run's 100 coins, leaving 50. Life returns at 40, and the
        // pause and panel are cleared.
        s.Revive.OnClickRevivePurchase();
        Assert.True(SaveData.Coins == 0 && g.Coin == 50 && g.Life == 40);
        Assert.False(g.Pause || g.GameEnded || s.Revive.gameObject.activeSelf);
        // A second loss offers the revive again, now priced at 450 per the cost text. After about
        // six seconds without an answer the panel closes and the lose screen opens.
        SaveData.Coins = 400; g.Life = 0;
        Host.Frame();
        g.Score = 70;
        Assert.Equal("450", s.Revive.transform.Find("CostText").GetComponent<UnityEngine.UI.Text>().text);
        Host.RunSeconds(5.9f);
        Assert.True(s.Revive.gameObject.activeSelf);
        Host.RunSeconds(0.2f);
        Assert.True(!s.Revive.gameObject.activeSelf && s.Lose.gameObject.activeSelf);
        // At game over, the 60 run coins shown on the lose screen are added to the wallet's 400,
        // giving 460. The score of 70 replaces the stored best of 50.
        Assert.Equal((460, 70, "2", "60"), (SaveData.Coins, SaveData.BestScore, SaveData.PlayerPerformance, s.Lose.CoinResult.text));
    }

    [Theory]
    [InlineData(200, 50, 50, 50)]
    [InlineData(100, 40, 100, 40)]
    public void RevivePaysFromWalletThenRunCoins(int wallet, int run, int walletAfter, int runAfter)
    {
        // Each row shows whether the revive can be paid. With 200 in the wallet, the 150 comes
        // from the wallet alone and the run's 50 coins stay untouched. With 100 plus 40 the total
        // falls short, so nothing is taken and life stays at 20.
        SaveData.Coins = wallet;
        var s = Run(); s.Game.Coin = run; s.Game.Life = 20;
        s.Revive.OnClickRevivePurchase();
        Assert.Equal((walletAfter, runAfter, wallet != walletAfter), (SaveData.Coins, (int)s.Game.Coin, s.Game.Life == 40));
    }

    [Theory]
    [InlineData(1000, 900, "2")]
    [InlineData(1000, 300, "0")]
    [InlineData(1000, 500, "1")]
    [InlineData(0, 0, "")]
    public void GameOverRecordsThePerformanceDigit(int best, int score, string digit)
    {
        // The performance record is a 20-character string of digits. A game over drops its first
        // character and appends one digit judged from score against best, so its length stays 20.
        // With a best of 0 the record is left as it was.
        var old = new string('1', 20);
        SaveData.BestScore = best; SaveData.PlayerPerformance = old;
        var s = Run(); s.Game.Score = score;
        s.Revive.OnClickCancel();
        Assert.Equal(digit == "" ? old : old.Substring(1) + digit, SaveData.PlayerPerformance);
    }

    [Theory]
    [InlineData("1022", 1, false, 20)]
    [InlineData("2000", 2, false, -30)]
    [InlineData("0200", 4, true, -50)]
    public void DifficultyFollowsPerformanceDivisionAndBuff(string perf, int division, bool buff, int expected)
    {
        // Loading the scene turns the performance string, the division and the in-app buff into
        // the difficulty value. The buff flag is consumed on the way.
        SaveData.PlayerPerformance = perf; SaveData.DivisionPosition = division; SaveData.InAppBuff = buff;
        Assert.Equal(expected, Run().Game.DynamicDifficalty);
        Assert.False(SaveData.InAppBuff);
    }

    [Theory]
    [InlineData(HazardType.Water, 20, false, 17, "HitWater")]
    [InlineData(HazardType.Bush, 6, false, 5, "Hit0")]
    [InlineData(HazardType.Bush, 4, false, 1, "Hit0")]
    [InlineData(HazardType.Bush, 20, true, 20, "HitShielded")]
    [InlineData(HazardType.Thunder, 20, false, 17, "Thunder")]
    [InlineData(HazardType.Fly, 20, false, 17, "Hit0")]
    public void HitCostsDamageClampedAtMinLifeUnlessShielded(HazardType type, float life, bool shielded, float expected, string sound)
    {
        // Only the clip names matter here. A water hit may play either HitWater clip, so the sound
        // check uses StartsWith.
        var s = Run(s => s.Audio.Clips = Clips("Hit0", "HitShielded", "Thunder", "HitWater1", "HitWater2"));
        var go = new GameObject(type.ToString());
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<SpriteRenderer>().bounds = new Bounds(Vector3.zero, Vector3.one * 2);
        var animator = go.AddComponent<Animator>();
        // The cast to Hazard means Fly is a Hazard too; the Fly row checks its own hit reaction,
        // the OnHit trigger on its animator.
        var h = (Hazard)go.AddComponent(type == HazardType.Fly ? typeof(Fly) : typeof(Hazard));
        h.HazardType = type; h.Damage = 3;
        Host.Frame();
        var hits = new List<HazardType>();
        // Each hit should be reported twice, once through the game's event and once through the
        // mission manager's. That is why hits must hold the type two times.
        s.Game.OnHitHazard += () => hits.Add(type);
        MissionManager.Instance.OnHitHazard += hits.Add;
        // Every row expects the kill counter to reset to 0 and the shield to be gone afterwards.
        // The shielded row keeps its full 20 life.
        s.Game.KillCounter = 2; s.Game.Life = life; s.Player.Shielded = shielded;
        Host.TriggerEnter2D(go, s.PlayerCollider);
        Assert.Equal((expected, false, 0), (s.Game.Life, s.Player.Shielded, s.Game.KillCounter));
        Assert.Equal(new[] { type, type }, hits);
        Assert.StartsWith(sound, Played(s).Single());
        Assert.Contains("Hit", s.Player.GetComponent<Animator>().Triggers);
        // Only a thunder hazard keeps its collider enabled after the hit. Only water leaves a
        // splash clone at height 1.
        Assert.Equal(type == HazardType.Thunder, go.GetComponent<Collider2D>().enabled);
        Assert.Equal(type == HazardType.Fly, animator.Triggers.Contains("OnHit"));
        Assert.Equal(type == HazardType.Water, GameObject.Find("WaterSplash(Clone)")?.transform.position.y == 1);
    }

    [Fact]
    public void LandingOnABatKillsItForGrowingScore()
    {
        // With KillHazard unlocked, touching the bat's Kill child counts as a kill rather than a
        // hit.
        SaveData.UnlockSkill("KillHazard", true);
        var s = Run(); var g = s.Game;
        s.Bats.SpawnLineBat();
        var bat = Object.FindObjectOfType<Hazard>();
        var animator = bat.gameObject.AddComponent<Animator>();
        var kill = Child(bat.transform, "Kill").AddComponent<HazardKill>();
        Host.Frame();
        // With the kill counter at 1, the kill is expected to add 20 points and show them as
        // floating "+ 20" text. The kill also makes the player jump and the bat play Death.
        g.KillCounter = 1; int score = g.Score;
        Host.TriggerEnter2D(kill.gameObject, s.PlayerCollider);
        Assert.Equal(score + 20, (int)g.Score);
        Assert.Equal("+ 20", GameObject.Find("ScoreText(Clone)").GetComponent<TextMesh>().text);
        Assert.Contains("Jump", s.Player.GetComponent<Animator>().Triggers);
        Assert.Contains("Death", animator.Triggers);
        // The killed bat is gone by 5.1 seconds and the counter has moved to 2. A second bat that
        // is left alone disappears within 1.2 seconds, and the counter drops back to 0.
        Host.RunSeconds(5.1f);
        Assert.True(!bat && g.KillCounter == 2);
        s.Bats.SpawnLineBat();
        Host.RunSeconds(1.2f);
        Assert.True(Object.FindObjectsOfType<Hazard>().Length == 0 && g.KillCounter == 0);
    }

    [Theory]
    [InlineData(50, true)]
    [InlineData(-50, false)]
    public void BatsSpawnByStageProbabilityRaisedByDifficulty(int probability, bool spawns)
    {
        // Delays of 0.1 s at both ends let a spawn attempt happen inside the half-second run.
        var s = Run(s => s.Bats.SpawnDelayMin = s.Bats.SpawnDelayMax = 0.1f);
        var stage = s.World.CurrentStage;
        // With difficulty at 100, a stage chance of 50 is expected to spawn bats and a chance of
        // -50 is not.
        stage.BatGenerateProbability = probability; s.Game.DynamicDifficalty = 100;
        stage.BatSpawnPattern.Add(new BatSpawnPattern("lc", 0.1f));
        Host.RunSeconds(0.5f);
        Assert.Equal(spawns, Object.FindObjectsOfType<PathedBat>().Length > 0);
    }

    [Fact]
    public void PickUpsApplyTheirEffects()
    {
        SaveData.BadgeIndex = 1; SaveData.UnlockSkill("Magnet", true);
        var s = Run(); var g = s.Game;
        var hooks = new List<string>();
        // Every public System.Action field on the mission manager is replaced with a recorder of
        // its own name. The hooks list then holds the mission callbacks fired, in order.
        foreach (var f in typeof(MissionManager).GetFields().Where(f => f.FieldType == typeof(System.Action)))
            f.SetValue(MissionManager.Instance, (System.Action)(() => hooks.Add(f.Name)));
        var got = new List<PickUpType>();
        g.OnPickUpCollected += got.Add; g.Life = 1;
        // Every pickup type except the last enum value is collected in declaration order, starting
        // from 1 life.
        var types = System.Enum.GetValues<PickUpType>().SkipLast(1).ToArray();
        foreach (var t in types)
        {
            Pick(s, t);
            if (t == PickUpType.TorchSlow)
                Assert.True(g.LifeBurnScale == 0.5f && s.Player.PlayerSprite.color.b == 1);
        }
        Assert.Equal(types, got);
        // Only the first 12 types are expected to fire a mission hook, each named after its type
        // plus Collected.
        Assert.Equal(types.Take(12).Select(t => t + "Collected"), hooks);
        Assert.True(g.Coin == 2 && g.Score == 90 && g.Life == 36);
        Assert.True(g.Score2x == 2 && s.Player.Shielded && g.LifeSaverCount == 1 && g.LifeBurnScale == 0);
        Assert.Equal("Coin", Played(s).First());
        // The magnet pulls a plain coin to the player at the origin within 30 frames. A torch
        // pickup is left where it was.
        var coin = Make<PickUp>(); var torch = Make<PickUp>(); torch.Type = PickUpType.Torch;
        foreach (var p in new[] { coin, torch })
        {
            p.transform.position = new Vector3(3, 3, 0);
            Host.TriggerEnter2D(Magnet.Instance.gameObject, p.gameObject.AddComponent<CircleCollider2D>());
        }
        Host.Frame(30);
        Assert.True(coin.transform.position.magnitude < 0.1f && torch.transform.position.x == 3);
        // At 14 seconds the magnet is still on and the burn scale has gone back to 1. One second
        // later the magnet has ended.
        Host.RunSeconds(14);
        Assert.True(Magnet.Instance.HasMagnet && g.LifeBurnScale == 1);
        Host.RunSeconds(1);
        Assert.False(Magnet.Instance.HasMagnet);
    }

    [Fact]
    public void HeavenDropsCoinsAndComesBackWithAShield()
    {
        SaveData.UnlockSkill("HeavenMagnet", true);
        var s = Run(); var g = s.Game;
        // The HeavenMagnet child collider on the player is checked to be enabled only while heaven
        // is shown.
        var magnet = s.Player.transform.Find("HeavenMagnet").GetComponent<CircleCollider2D>();
        g.Life = 3; Pick(s, PickUpType.Heaven);
        // For 1.6 seconds after the pickup, life holds at 3, the world is hidden and heaven is
        // shown with its magnet on.
        Host.RunSeconds(1.6f);
        Assert.Equal(3, g.Life);
        Assert.True(!s.World.gameObject.activeSelf && s.Heaven.gameObject.activeSelf && magnet.enabled);
        var coin = s.Heaven.GetComponentInChildren<PickUp>();
        Host.TriggerEnter2D(magnet.gameObject, coin.gameObject.AddComponent<CircleCollider2D>());
        Host.Frame(30);
        Assert.True(coin.transform.position.magnitude < 0.1f);
        // After 7.5 more seconds the run returns to the world with a shield. Heaven's coins have
        // been cleared and life is above 8.5.
        Host.RunSeconds(7.5f);
        Assert.True(s.World.gameObject.activeSelf && !s.Heaven.gameObject.activeSelf && !magnet.enabled && s.Player.Shielded);
        Assert.True(g.Life > 8.5f && s.Heaven.transform.childCount == 0);
    }
}
