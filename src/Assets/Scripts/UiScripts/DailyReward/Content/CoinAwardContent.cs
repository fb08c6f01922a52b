/*
 * Rolls a coin prize from the award's Min–Max range, tilted toward the upper or lower half by
 * purchase, performance and bad-streak state, plus an ad bonus that is a random multiple of the
 * prize. Claim pays the base count, and ClaimWithVideo pays the base count plus the bonus. Both
 * can restart the bad-reward counter.
 */
using System;
using System.Collections.Generic;

public class CoinAwardContent : AwardContent
{
    private ObsInt m_Count;
    private ObsInt m_VideoCount;
    private DailyRewardManager m_DailyRewardManager;

    public int Count => m_Count;
    public override int VideoCount => m_VideoCount;

    public CoinAwardContent(DailyRewardManager.AwardData awardData, DailyRewardManager dailyRewardManager, PreGamePopup gamePopUp) : base(awardData)
    {
        m_DailyRewardManager = dailyRewardManager;

        VideoRewardType = DailyRewardItem.Coin;

        // Each entry is one equally likely outcome, where 0 keeps the lower half of the range and
        // 1 keeps the upper half. A purchase adds a 1, so {0,1,1} gives a 2/3 chance of the upper
        // half, and an active bad counter adds a 0.
        var possibleChoices = new List<int> { 0, 1 };

        var min = awardData.Min;
        var max = awardData.Max;

        if (SaveData.InAppPurchaseForDailyReward)
            possibleChoices.Add(1);

        if (GameManager.isOnGoodPerformance(2))
        {
            min += dailyRewardManager.GoodPerformanceCoinAdditive;
            max += dailyRewardManager.GoodPerformanceCoinAdditive;
        }

        if (SaveData.BadDailyRewardRemainingCounter > 0)
        {
            possibleChoices.Add(0);
        }

        var result = Util.RandomChoice(possibleChoices);
        // The split uses the integer midpoint, so min 100 and max 300 leave either 100–200 or
        // 200–300.
        if (result == 0)
            max = (max + min) / 2;
        else
            min = (max + min) / 2;

        // The upper bound is max + 1 because the int overload of Range excludes it. The roll is
        // then scaled as a percentage of GetCoinCost().
        m_Count = (int)(UnityEngine.Random.Range(min, max + 1) / 100f * gamePopUp.GetCoinCost());
        m_VideoCount = (int)(m_Count * UnityEngine.Random.Range(awardData.MinMultiplierAd, awardData.MaxMultiplierAd));
    }

    public override void Claim()
    {
        Shop.AddCoins(m_Count);

        CheckIfGoodPrize();
    }

    public override void ClaimWithVideo()
    {
        Shop.AddCoins(m_Count + m_VideoCount);
        CheckIfGoodPrize();
    }

    private void CheckIfGoodPrize()
    {
        // Only the base count is compared with the threshold, so the video bonus never counts
        // toward it.
        if (m_Count >= m_DailyRewardManager.GoodPrizeCoinCount)
        {
            SaveData.BadDailyRewardRemainingCounter = m_DailyRewardManager.BadCountsAfterGoodPrize;
        }
    }
}
