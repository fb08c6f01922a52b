/// <summary>
/// Base for a rolled daily prize: ItemType comes from the award data, and subclasses set the video
/// bonus type, the bonus amount and the claim actions.
/// </summary>
public abstract class AwardContent
{
    public readonly DailyRewardItem ItemType;
    public DailyRewardItem VideoRewardType { get; protected set; }
    public abstract int VideoCount { get; }

    public AwardContent(DailyRewardManager.AwardData awardData)
    {
        ItemType = awardData.ItemType;
    }

    public abstract void Claim();
    public abstract void ClaimWithVideo();
}
