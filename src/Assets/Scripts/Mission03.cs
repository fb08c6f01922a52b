/*
 * Base for the collect missions. It adds CollectAmount to CurrentValue each time the subclass's
 * CollectHook fires, saves progress unless the mission is one-round, and closes the mission at the
 * target.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class CollectItem : IMission
{

    public abstract string SaveKey { get; }
    public abstract System.Action CollectHook { get; set; }
    public abstract MissionType Type { get; }
    public bool Done { get; private set; }
    public bool OneRound { get; private set; }
    public int Value { get; private set; }
    public int CurrentValue{ get; private set; }
    public virtual int CollectAmount {
        get {
            return 1;
        }
    }

    int index;

    public virtual void Init(int index, int value, bool oneRound)
    {
        OneRound = oneRound;
        Value = value;
        this.index = index;

        // Adds this handler to the delegate that the subclass exposes; close removes it again.
        CollectHook += onItemCollected;
        if (!OneRound)
        {
            CurrentValue = SaveData.GetInt(SaveKey,0);
        }
    }

    public virtual void InitAsDone(int index, int value, bool oneRound)
    {
        OneRound = oneRound;
        Value = value;
        CurrentValue = value;

        Done = true;
    }

    void onItemCollected()
    {
        CurrentValue += CollectAmount;
        if (!OneRound)
        {
            SaveData.SetInt(SaveKey, CurrentValue);
        }
        // The count can overshoot: with a CollectAmount of 3 and a Value of 10, the fourth pickup
        // gives 12 and closes the mission.
        if (CurrentValue >= Value)
        {
            close();
        }
    }

    void close()
    {
        if (!OneRound)
        {
            // Clearing the saved count lets a later mission of the same kind start from 0.
            SaveData.SetInt(SaveKey, 0);
        }
        Done = true;
        CollectHook -= onItemCollected;
        MissionManager.Instance.MissionDone(index);
    }
}
