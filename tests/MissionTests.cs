// issue 5: missions during the run, their notifications and the buffs they unlock
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests : TestWorld
{
    /// <summary>
    /// Index 0 to 2 into the current three missions.
    /// </summary>
    static IMission M(int i) => MissionManager.Instance.GetMission(i);
    /// <summary>
    /// The first of the three missions with that type; First throws if none has it.
    /// </summary>
    static IMission M(MissionType t) => Enumerable.Range(0, 3).Select(M).First(m => m.Type == t);
    static Mission[] Group() => MissionManager.Instance.GetMissionGroup(SaveData.MissionGroupIndex).Missions;
    /// <summary>
    /// Only CollectItem and HitHazard carry a save key; the cast throws for any other mission type.
    /// </summary>
    static string Key(IMission m) => m is CollectItem c ? c.SaveKey : ((HitHazard)m).SaveKey;
    /// <summary>
    /// The SkillTreeUI is added to an inactive object, so Unity does not call its Awake before the
    /// check.
    /// </summary>
    static bool Offers(string skill) { var go = new GameObject(); go.SetActive(false); return go.AddComponent<SkillTreeUI>().CheckSkillMissionAvailable(skill); }

    static GameScene Run(System.Action<GameScene> wire = null)
    {
        // Marking the tutorial passed makes GameScene start a normal run.
        SaveData.TutorialPassed = true;
        var s = GameScene.Load(wire);
        Host.Frame(2);
        return s;
    }

    // the player takes the pickup or hits the hazard a mission of this type counts
    static void Take(GameScene s, MissionType t)
    {
        var n = t.ToString();
        var go = new GameObject(n);
        // For a name starting with "Collect", the rest of the name (after 7 letters) is the
        // PickUpType. Otherwise the digit at index 9 of the name is read as the HazardType value.
        if (n.StartsWith("Collect")) go.AddComponent<PickUp>().Type = System.Enum.Parse<PickUpType>(n.Substring(7));
        else { go.AddComponent<BoxCollider2D>(); go.AddComponent<Hazard>().HazardType = (HazardType)(n[9] - '0'); }
        // The new object's trigger is fired against the player's collider.
        Host.TriggerEnter2D(go, s.PlayerCollider);
    }

    [Fact]
    public void RunCountsTheGroupsMissions()
    {
        var s = Run();
        var g = Group();
        // p is the first mission that persists across runs and o the first that is one-round. d is
        // the remaining index, because 0+1+2 = 3.
        int p = System.Array.FindIndex(g, m => !m.OneRound), o = System.Array.FindIndex(g, m => m.OneRound), d = 3 - p - o;
        Take(s, g[p].Type); Take(s, g[o].Type);
        // The persistent mission saves its count, while the one-round mission only counts in
        // memory.
        Assert.Equal(1, M(p).CurrentValue); Assert.Equal(1, SaveData.GetInt(Key(M(p)), 0));
        Assert.Equal(1, M(o).CurrentValue); Assert.Equal(0, SaveData.GetInt(Key(M(o)), 0));

        SaveData.SetMissionDone(d, true);
        s = Run();
        // In the next run the persistent count returns as 1, and the one-round count starts again
        // from 0.
        Assert.Equal(1, M(p).CurrentValue); Assert.Equal(0, M(o).CurrentValue);
        Assert.True(M(d).Done && !M(p).Done);
        while (!M(p).Done) Take(s, g[p].Type);
        // Finishing clears the saved count and sets the mission's done flag.
        Assert.Equal(0, SaveData.GetInt(Key(M(p)), 0));
        Assert.True(SaveData.IsMissionDone(p));
    }

    [Fact]
    public void CompletingTheGroupShowsCardsAndUnlocksItsBuff()
    {
        InGameNotification n = null;
        // With two missions done, finishing the third completes the group.
        SaveData.SetMissionDone(0, true); SaveData.SetMissionDone(1, true);
        var s = Run(w =>
        {
            n = Make<InGameNotification>("Notification");
            n.gameObject.AddComponent<Animator>(); n.gameObject.AddComponent<Image>();
            n.MissionDoneImage = Make<Image>("MissionImage"); n.RewardImage = Make<Image>("RewardImage");
            n.MissionDoneSprite = new Sprite(); n.RewardSprite = new Sprite(); n.NewGroupSprite = new Sprite();
            n.MissionSprites = Enumerable.Range(0, 19).Select(i => new Sprite()).ToArray();
            n.RewardSprites = Enumerable.Range(0, 5).Select(i => new Sprite()).ToArray();
        });
        var t = Group()[2].Type;
        var reward = MissionManager.Instance.GetMissionGroup(0).RewardIndex;
        Assert.False(Offers("Magnet"));
        while (!M(2).Done) Take(s, t);

        var card = n.GetComponent<Image>();
        Host.Frame();
        // The first card shows the mission-done sprite and the image of the finished mission's
        // type.
        Assert.Same(n.MissionDoneSprite, card.sprite); Assert.Same(n.MissionSprites[(int)t], n.MissionDoneImage.sprite);
        Assert.Contains("Play", n.GetComponent<Animator>().Triggers);
        Host.RunSeconds(4.1f);
        // After 4.1 s the card changes to the reward, using group 0's reward index.
        Assert.Same(n.RewardSprite, card.sprite); Assert.Same(n.RewardSprites[reward], n.RewardImage.sprite);
        Assert.False(n.MissionDoneImage.enabled);
        Host.RunSeconds(4.1f);
        // After another 4.1 s the card shows the new group.
        Assert.Same(n.NewGroupSprite, card.sprite);

        // The group index moves on while the badge stays the same, and the done flags are cleared
        // for the new group.
        Assert.Equal(1, SaveData.MissionGroupIndex); Assert.Equal(0, SaveData.BadgeIndex);
        Assert.False(SaveData.IsMissionDone(0) || SaveData.IsMissionDone(2));
        Assert.True(Offers("Magnet")); Assert.False(Offers("ShieldX2"));
    }

    [Theory]
    [InlineData(2, 3, 20)]
    [InlineData(9, 4, 25)]
    public void BadgeSetsWhatCoinsAndScoreAddsAreWorth(int badge, int coin, int add)
    {
        SaveData.BadgeIndex = badge;
        var s = Run();
        int score = s.Game.Score;
        Take(s, MissionType.CollectCoin); Take(s, MissionType.CollectScoreAdd);
        // The coin mission counts coin value rather than pickups, so one coin at badge 2 adds 3.
        Assert.Equal(coin, (int)s.Game.Coin); Assert.Equal(coin, M(MissionType.CollectCoin).CurrentValue);
        Assert.Equal(score + add, (int)s.Game.Score);
    }

    [Fact]
    public void LastGroupWrapsToTheNextBadgeAndItsRewardUnlocks()
    {
        // Start in the last group of the collection.
        SaveData.MissionGroupIndex = Resources.Load<MissionCollection>("Missions").Count - 1;
        SaveData.SetMissionDone(0, true); SaveData.SetMissionDone(1, true);
        var s = Run();
        var t = Group()[2].Type;
        Assert.True(Offers("HeavenMagnet") && Offers("MoveSpeed1")); Assert.False(Offers("LifeSaverPlus"));
        while (!M(2).Done) Take(s, t);
        // Completing the last group wraps to group 0 and raises the badge to 1.
        Assert.Equal(1, SaveData.BadgeIndex); Assert.Equal(0, SaveData.MissionGroupIndex);
        Assert.True(Offers("LifeSaverPlus"));
    }
}
