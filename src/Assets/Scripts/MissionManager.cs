// Opens the current mission group for a run, carries the pickup and hazard hooks, and moves to the next group
using UnityEngine;

public class MissionManager : MonoBehaviour
{
    public static MissionManager Instance;

    /// <summary>
    /// The hooks are public delegate fields, not events, and start as empty delegates. PickUp can
    /// invoke them without a null check, and any code can assign or chain onto them.
    /// </summary>
    public System.Action CoinCollected = () => { };
    public System.Action MagnetCollected = () => { };
    public System.Action ShieldCollected = () => { };
    public System.Action Score2XCollected = () => { };
    public System.Action ScoreAddCollected = () => { };
    public System.Action ScoreAdd2Collected = () => { };
    public System.Action ScoreAdd3Collected = () => { };
    public System.Action TorchCollected = () => { };
    public System.Action Torch2Collected = () => { };
    public System.Action Torch3Collected = () => { };
    public System.Action TorchSlowCollected = () => { };
    public System.Action TorchUnlimitCollected = () => { };
    public System.Action<HazardType> OnHitHazard = (h) => { };

    public event System.Action OnInit = () => { };
    public event System.Action<int> MissionDoneHandler = (i) => { };
    public event System.Action<int, int> MissionGroupChangeHandler = (n, o) => { };

    /// <summary>
    /// Indexed by SaveData.BadgeIndex through the Current properties below.
    /// </summary>
    public int[] CoinBadgeBuff = { 1, 2, 3, 4 };
    public int[] ScoreAddBadgeBuff = { 10, 15, 20, 25 };

    MissionCollection _missions;
    /// <summary>
    /// Slot i pairs with the saved MissionDone_i flag.
    /// </summary>
    IMission[] _current = new IMission[3];

    public int CurrentCoinBadgeBuff
    {
        // BadgeIndex is clamped to the last entry. Badge 6 with four entries gives
        // CoinBadgeBuff[3] = 4.
        get { return CoinBadgeBuff[Mathf.Min(SaveData.BadgeIndex, CoinBadgeBuff.Length - 1)]; }
    }

    public int CurrentScoreAddBadgeBuff
    {
        get { return ScoreAddBadgeBuff[Mathf.Min(SaveData.BadgeIndex, ScoreAddBadgeBuff.Length - 1)]; }
    }

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        // Init must run before GetMission, GetMissionGroup or MissionDone, because `_missions` is
        // only loaded here.
        _missions = Resources.Load<MissionCollection>("Missions");
        var group = _missions[SaveData.MissionGroupIndex];
        for (int i = 0; i < 3; i++)
        {
            // Each mission opens with its slot index and its saved done flag.
            _current[i] = group.Missions[i].Open(i, SaveData.IsMissionDone(i));
        }
        OnInit();
    }

    public void MissionDone(int index)
    {
        SaveData.SetMissionDone(index, true);
        SaveData.Save();
        MissionDoneHandler(index);

        // Returns as soon as any slot is still open. The group advances only when all three are
        // done.
        for (int i = 0; i < 3; i++)
        {
            if (!SaveData.IsMissionDone(i))
                return;
        }

        int oldIndex = SaveData.MissionGroupIndex;
        SaveData.MissionGroupIndex++;
        // Moving past the last group wraps to group 0 and raises the badge. With five groups,
        // finishing group 4 gives group 0 and BadgeIndex + 1.
        if (SaveData.MissionGroupIndex >= _missions.Count)
        {
            SaveData.BadgeIndex++;
            SaveData.MissionGroupIndex = 0;
        }
        // The done flags are keyed by slot, not by group, so they are cleared for the new group.
        // `_current` keeps the old missions until Init runs again.
        for (int i = 0; i < 3; i++)
        {
            SaveData.SetMissionDone(i, false);
        }
        SaveData.Save();
        // Handlers receive the new group index first, then the old one.
        MissionGroupChangeHandler(SaveData.MissionGroupIndex, oldIndex);
    }

    public IMission GetMission(int index)
    {
        return _current[index];
    }

    public MissionGroup GetMissionGroup(int index)
    {
        return _missions[index];
    }

    public void StayInScore2X(float dt)
    {
    }
}
