/*
 * Defines the hazard-hit missions. Each subclass fixes a hazard index, and the base class counts
 * MissionManager's OnHitHazard events whose hazard type matches that index. Progress is saved
 * under a per-index key unless the mission is one-round, and MissionManager.MissionDone is called
 * once the target is reached.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class HitHazard : IMission
{
    public abstract int HazardIndex { get; }
    public abstract MissionType Type { get; }
    public bool Done { get; private set; }
    public bool OneRound { get; private set; }
    public int Value { get; private set; }
    public int CurrentValue { get; private set; }
    /// <summary>
    /// Example: HitHazard3 saves its progress under "MSN_HAZARD_3".
    /// </summary>
    public string SaveKey { get { return "MSN_HAZARD_" + HazardIndex; } }
    private int index;

    public virtual void Init(int index, int value, bool oneRound)
    {
        OneRound = oneRound;
        Value = value;
        this.index = index;

        MissionManager.Instance.OnHitHazard += onHitHazard;

        // One-round missions start at 0 and never read or write saved progress.
        if (!OneRound)
        {
            CurrentValue = SaveData.GetInt(SaveKey, 0);
        }
    }

    /// <summary>
    /// Neither subscribes to hits nor stores the index, so a mission opened as done never reports
    /// again.
    /// </summary>
    public virtual void InitAsDone(int index, int value, bool oneRound)
    {
        OneRound = oneRound;
        Value = value;
        CurrentValue = value;

        Done = true;
    }

    void onHitHazard(HazardType num)
    {
        // The HazardType value is compared as an integer with HazardIndex, so the subclass indexes
        // 0 to 6 must match the enum's numeric values.
        if (HazardIndex == (int)num)
        {
            CurrentValue++;
            if (!OneRound)
            {
                SaveData.SetInt(SaveKey, CurrentValue);
            }


            // Reaching or passing Value closes the mission. With a Value of 3, the third matching
            // hit does it.
            if (CurrentValue >= Value)
            {
                close();
            }
        }
    }

    void close()
    {
        if (!OneRound)
        {
            // Saved progress is reset to 0, so the next mission for this hazard starts from zero.
            SaveData.SetInt(SaveKey, 0);
        }

        Done = true;
        MissionManager.Instance.OnHitHazard -= onHitHazard;
        MissionManager.Instance.MissionDone(index);
    }
}

[Serializable]
public class HitHazard0 : HitHazard
{
    public override MissionType Type { get { return MissionType.HitHazard0; } }
    public override int HazardIndex { get { return 0; } }
}

[Serializable]
public class HitHazard1 : HitHazard
{
    public override MissionType Type { get { return MissionType.HitHazard1; } }
    public override int HazardIndex { get { return 1; } }
}

[Serializable]
public class HitHazard2 : HitHazard
{
    public override MissionType Type { get { return MissionType.HitHazard2; } }
    public override int HazardIndex { get { return 2; } }
}

[Serializable]
public class HitHazard3 : HitHazard
{
    public override MissionType Type { get { return MissionType.HitHazard3; } }
    public override int HazardIndex { get { return 3; } }
}

[Serializable]
public class HitHazard4 : HitHazard
{
    public override MissionType Type { get { return MissionType.HitHazard4; } }
    public override int HazardIndex { get { return 4; } }
}

[Serializable]
public class HitHazard5 : HitHazard
{
    public override MissionType Type { get { return MissionType.HitHazard5; } }
    public override int HazardIndex { get { return 5; } }
}

[Serializable]
public class HitHazard6 : HitHazard
{
    public override MissionType Type { get { return MissionType.HitHazard6; } }
    public override int HazardIndex { get { return 6; } }
}
