/*
 * Rolls a ticket prize from the award's Min–Max range, tilted toward the upper or lower half by
 * purchase, performance and bad-streak state, plus an ad bonus that is a random multiple of the
 * prize. Claim adds the base count to the saved tickets, and ClaimWithVideo adds the base count
 * plus the bonus. A large enough base count restarts the bad-reward counter.
 */
using System;
using System.Collections.Generic;

public class TicketAwardContent : AwardContent
{
    private ObsInt m_Count;
    private ObsInt m_VideoCount;
    private DailyRewardManager m_DailyRewardManager;

    public int Count => m_Count;
    public override int VideoCount => m_VideoCount;

    public TicketAwardContent(DailyRewardManager.AwardData awardData, DailyRewardManager dailyRewardManager) : base(awardData)
    {
        m_DailyRewardManager = dailyRewardManager;
        VideoRewardType = DailyRewardItem.Ticket;

        var min = awardData.Min;
        var max = awardData.Max;
        // Each entry is one equally likely outcome, where 0 means the lower half and 1 the upper
        // half. A purchase adds an extra 1 and an active bad counter adds an extra 0, so both
        // together give {0,1,1,0} and even odds.
        var possibleChoices = new List<int> { 0, 1 };

        if (SaveData.InAppPurchaseForDailyReward)
            possibleChoices.Add(1);

        if (GameManager.isOnGoodPerformance(2))
        {
            min += dailyRewardManager.GoodPerformanceTicketAdditive;
            max += dailyRewardManager.GoodPerformanceTicketAdditive;
        }

        if (SaveData.BadDailyRewardRemainingCounter > 0)
        {
            possibleChoices.Add(0);
        }

        var result = Util.RandomChoice(possibleChoices);
        // The split uses the integer midpoint, so min 10 and max 31 split at 20.
        if (result == 0)
            max = (max + min) / 2;
        else
            min = (max + min) / 2;

        // The upper bound is max + 1 so that max itself can be rolled. Unlike coins, tickets are
        // not scaled by a cost.
        m_Count = UnityEngine.Random.Range(min, max + 1);
        // The float overload of Range includes both ends, and the cast truncates, so 15 × 1.5
        // gives 22.
        m_VideoCount = (int)(m_Count * UnityEngine.Random.Range(awardData.MinMultiplierAd, awardData.MaxMultiplierAd));
    }

    public override void Claim()
    {
        SaveData.Tickets += m_Count;
        CheckIfGoodPrize();
    }

    public override void ClaimWithVideo()
    {
        var totalCount = m_Count + m_VideoCount;
        SaveData.Tickets += totalCount;
        CheckIfGoodPrize();
    }

    private void CheckIfGoodPrize()
    {
        // Only the base count is compared with the threshold, so the video bonus never counts
        // toward it.
        if (m_Count >= m_DailyRewardManager.GoodPrizeTicketCount)
        {
            SaveData.BadDailyRewardRemainingCounter = m_DailyRewardManager.BadCountsAfterGoodPrize;
        }
    }
}
