/*
 * Decides whether a daily reward can be claimed and which day of a 30-day cycle the player is on,
 * using the saved last-claim time. It also holds the tuning values that the award content classes
 * read. Awake sets readiness from the whole days elapsed. OnDailyRewardClaim advances the day,
 * clears the purchase flag, saves, and raises OnDailyRewardClaimed so that listeners can refresh.
 */
using System;
using UnityEngine;

public class DailyRewardManager : MonoBehaviour
{
    /// <summary>
    /// Starts with an empty handler, so it can be raised even when nothing is subscribed.
    /// </summary>
    public event Action OnDailyRewardClaimed = () => { };

    [Space]
    [SerializeField] private DayAwardData[] Data;

    [Header("Coin")]
    public int GoodPerformanceCoinAdditive = 5;
    public int GoodPrizeCoinCount = 500;
    [Header("Ticket")]
    public int GoodPerformanceTicketAdditive = 10;
    public int GoodPrizeTicketCount = 300;
    [Header("Avatar")]
    public float GoodPerformanceAvatarAdditive = 0.1f;
    public float PaymentAvatarMultiplier = 2;
    public float BadAvatarsAdditive = 0.1f;


    public System.Collections.ObjectModel.ReadOnlyCollection<DayAwardData> AwardDatas => Array.AsReadOnly(Data);
    public int BadCountsAfterGoodPrize = 4; 
    private bool m_DailyRewardReady;
    public bool Ready => m_DailyRewardReady;
    /// <summary>
    /// One day minus the time since the last claim. It turns negative once a full day has passed,
    /// which DailyRewardButton polls for.
    /// </summary>
    public TimeSpan RemainingTimeToReady => TimeSpan.FromDays(1) - TimeSpan.FromMilliseconds(TimeHelper.GetCurrentTimeMillis() - SaveData.DailyRewardLastClaim);

    /// <summary>
    /// Can be called again later to re-evaluate readiness.
    /// </summary>
    public void Awake()
    {
        if (!SaveData.LeagueTutorialPassed)
        {
            m_DailyRewardReady = false;
            return;
        }

        var currentTime = TimeHelper.GetCurrentTimeMillis();
        // If the clock reads earlier than the saved claim time, the claim time is reset to now and
        // the day to 0. That then reads as zero days elapsed, so the reward is not ready.
        if (currentTime < SaveData.DailyRewardLastClaim)
        {
            SaveData.DailyRewardLastClaim = currentTime;
            SaveData.DailyRewardDay = 0;
        }

        // Whole days elapsed: 0 means already claimed today, 1 keeps the streak, and 2 or more
        // resets the day to 1. For example, 36 hours truncates to 1.
        var previousDay = TimeSpan.FromMilliseconds(currentTime - SaveData.DailyRewardLastClaim).Days;
        if (previousDay == 0)
        {
            m_DailyRewardReady = false;
            Debug.Log("No Daily Award");
        }
        else if (previousDay == 1)
        {
            m_DailyRewardReady = true;
            Debug.Log("Daily Reward Incremeanted");
        }
        else
        {
            SaveData.DailyRewardDay = 1;
            m_DailyRewardReady = true;
            Debug.Log("Daily Reward Reset");
        }
    }

    public void OnDailyRewardClaim()
    {
        SaveData.DailyRewardDay++;
        // Day 31 wraps back to 1.
        if (SaveData.DailyRewardDay > 30)
        {
            SaveData.DailyRewardDay = 1;
        }
        SaveData.DailyRewardLastClaim = TimeHelper.GetCurrentTimeMillis();
        // The purchase boost applies only until the next claim.
        SaveData.InAppPurchaseForDailyReward = false;

        if (SaveData.BadDailyRewardRemainingCounter > 0)
        {
            // Each claim uses up one step of the bad-reward counter and stops at 0.
            SaveData.BadDailyRewardRemainingCounter--;
        }

        SaveData.Save();
        m_DailyRewardReady = false;

        OnDailyRewardClaimed();
    }

    [Serializable]
    public class DayAwardData
    {
        public AwardData[] Awards;
    }

    [Serializable]
    public class AwardData
    {
        public DailyRewardItem ItemType;
        public int Min;
        public int Max;
        public float MinMultiplierAd;
        public float MaxMultiplierAd;

        public AvatarData[] AvatarData;
    }

    [Serializable]
    public class AvatarData : IWeightable
    {
        public int avatarIndex;
        public bool fancy;
        public float weight = 1;

        public float GetWeight()
        {
            return weight;
        }
    }
}
