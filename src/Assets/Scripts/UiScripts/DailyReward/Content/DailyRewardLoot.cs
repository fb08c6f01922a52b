/*
 * Turns one award entry of a day into its claimable content by item type, and passes along the day
 * data, popup and manager that the content constructors need.
 */
using System;
using static DailyRewardManager;

public class DailyRewardLoot
{
    private DayAwardData m_DayData;
    private PreGamePopup m_GamePopup;
    private DailyRewardManager m_DailyRewardManager;

    public DailyRewardLoot(DayAwardData dayData, PreGamePopup preGamePopup, DailyRewardManager DailyRewardManager)
    {
        m_DailyRewardManager = DailyRewardManager;
        m_GamePopup = preGamePopup;
        m_DayData = dayData;
    }

    public AwardContent GenerateAward(AwardData awardData)
    {
        // Only avatar content receives the day data. None throws ArgumentException, and any other
        // unhandled type throws NotImplementedException.
        switch (awardData.ItemType)
        {
            case DailyRewardItem.Coin:
                return new CoinAwardContent(awardData, m_DailyRewardManager, m_GamePopup);
            case DailyRewardItem.Ticket:
                return new TicketAwardContent(awardData, m_DailyRewardManager);
            case DailyRewardItem.Avatar:
                return new AvatarAwardContent(awardData, m_DayData, m_DailyRewardManager, m_GamePopup);
            case DailyRewardItem.None:
                throw new ArgumentException();
            default:
                throw new NotImplementedException();
        }
    }
}
