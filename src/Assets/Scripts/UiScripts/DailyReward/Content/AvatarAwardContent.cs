/*
 * Rolls an avatar prize by weighted random choice, plus a ticket or coin bonus that is paid only
 * when the prize is claimed with a video. The constructor copies the configured avatar weights, so
 * the boosts below change only the copies and never the shared AwardData. Claim unlocks the chosen
 * avatar, and ClaimWithVideo runs Claim and then adds the bonus.
 */
using System;
using System.Linq;
using UnityEngine;
using static DailyRewardManager;

public class AvatarAwardContent : AwardContent
{
    private AvatarData m_SelectedAvatar;
    private ObsInt m_VideoCount;
    private DailyRewardManager m_DailyRewardManager;

    public override int VideoCount => m_VideoCount;
    public int AvatarIndex => m_SelectedAvatar.avatarIndex;

    public AvatarAwardContent(AwardData awardData, DayAwardData dayData, DailyRewardManager dailyRewardManager, PreGamePopup gamePopUp) : base(awardData)
    {
        // Range(0, 2) returns 0 or 1, so a ticket bonus and a coin bonus are equally likely.
        VideoRewardType = UnityEngine.Random.Range(0, 2) != 0 ? DailyRewardItem.Ticket : DailyRewardItem.Coin;
        m_DailyRewardManager = dailyRewardManager;
        // The bonus is the smallest Min among the day's awards of that type, and Min throws if the
        // day has no such award. Coins are scaled as a percentage of GetCoinCost(), so Min 50 with
        // a cost of 200 gives 100.
        if (VideoRewardType == DailyRewardItem.Ticket)
            m_VideoCount = dayData.Awards.Where(p => p.ItemType == DailyRewardItem.Ticket).Min(p => p.Min);
        else if (VideoRewardType == DailyRewardItem.Coin)
            m_VideoCount = (int)(dayData.Awards.Where(p => p.ItemType == DailyRewardItem.Coin).Min(p => p.Min) / 100f * gamePopUp.GetCoinCost());

        var availableAvatars = awardData.AvatarData.Select(p => new AvatarData { avatarIndex = p.avatarIndex, fancy = p.fancy, weight = p.weight }).ToArray();

        if (SaveData.InAppPurchaseForDailyReward)
        {
            // A purchase multiplies each fancy weight, so with the default multiplier of 2 a
            // weight of 1 becomes 2.
            availableAvatars.Where(p => p.fancy).ToList().ForEach(p => p.weight *= dailyRewardManager.PaymentAvatarMultiplier);
        }

        if (GameManager.isOnGoodPerformance(2))
        {
            availableAvatars.Where(p => p.fancy).ToList().ForEach(p => p.weight += dailyRewardManager.GoodPerformanceAvatarAdditive);
        }

        if (SaveData.BadDailyRewardRemainingCounter > 0)
        {
            // While the bad-reward counter is running, plain avatars gain weight, so 1 becomes 1.1
            // with the default additive.
            availableAvatars.Where(p => !p.fancy).ToList().ForEach(p => p.weight += dailyRewardManager.BadAvatarsAdditive);
        }

        m_SelectedAvatar = Util.RandomWeightedChoice(availableAvatars);
    }

    public override void Claim()
    {
        SaveData.UnlockAvatar(m_SelectedAvatar.avatarIndex);

        // Winning a fancy avatar restarts the bad-reward counter.
        if (m_SelectedAvatar.fancy == true)
        {
            SaveData.BadDailyRewardRemainingCounter = m_DailyRewardManager.BadCountsAfterGoodPrize;
        }
    }

    public override void ClaimWithVideo()
    {
        Claim();

        if (VideoRewardType == DailyRewardItem.Ticket)
        {
            SaveData.Tickets += m_VideoCount;
        }
        else if (VideoRewardType == DailyRewardItem.Coin)
        {
            Shop.AddCoins(m_VideoCount);
        }
    }
}
