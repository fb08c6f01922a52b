/*
 * Defines the mission contract, a serializable description of one mission, and the groups of three
 * missions stored in a MissionCollection asset.
 */
using System;
using UnityEngine;

public interface IMission
{
    // base
    void Init(int index, int value, bool oneRound);

    void InitAsDone(int index, int value, bool oneRound);
    bool Done { get; }
    bool OneRound { get; }
    int Value { get; }
    int CurrentValue { get; }
    MissionType Type { get; }
}

[Serializable]
public struct Mission
{
    public Mission(MissionType type, int value, bool oneRound)
    {
        Type = type;
        Value = value;
        OneRound = oneRound;
    }
    public MissionType Type;
    public int Value;
    public bool OneRound;

    public IMission Open(int index, bool asDone)
    {
        // The class is looked up by the enum member's name, so each MissionType needs a class with
        // exactly that name, such as CollectCoin. InitAsDone marks the mission finished without
        // tracking progress.
        var mission = Activator.CreateInstance(System.Type.GetType(Type.ToString())) as IMission;
        if (asDone)
        {
            mission.InitAsDone(index, Value, OneRound);
        }
        else
        {
            mission.Init(index, Value, OneRound);
        }
        return mission;
    }
}

public class MissionCollection : CollectionBase<MissionGroup> { }

[Serializable]
public class MissionGroup : ICollectionItem
{
    [SerializeField]
    MissionReward _reward;
    [SerializeField]
    int _rewardValue;

    public MissionReward Reward { get { return _reward; } set { _reward = value; } }

    /// <summary>
    /// MenuMission uses this value as an index into its RewardSprites array.
    /// </summary>
    public int RewardIndex
    {
        get { return _rewardValue; }
        set { _rewardValue = value; }
    }

    public string Name { get { return _name; } set { _name = value; } }

    [SerializeField]
    string _name = "";

    /// <summary>
    /// Three slots, matching the three mission images and buy buttons in MenuMission.
    /// </summary>
    public Mission[] Missions = new Mission[3];
}
