// The daily reward window: shows the days, draws the current day's award and claims it
using UnityEngine;
using UnityEngine.UI;
using static DailyRewardManager;

public class DailyRewardMenu : MonoBehaviour
{
    public DayChoiceItem[] Days;
    public PreGamePopup GamePopup;
    public GameObject AwardPanel;
    public Text CountText;
    public Text VideoCountText;
    public Text VideoTypeText;

    DailyRewardManager _manager;
    AwardContent _award;
    /// <summary>
    /// Init can run again for later days. This flag stops onDayClicked being added twice, which
    /// would generate and show a second award per click.
    /// </summary>
    bool _subscribed;

    public void Init(DailyRewardManager manager)
    {
        // When the manager is not ready, nothing changes, not even the window's visibility.
        if (!manager.Ready)
            return;

        _manager = manager;
        gameObject.SetActive(true);
        AwardPanel.SetActive(false);
        for (int i = 0; i < Days.Length; i++)
        {
            Days[i].Init(i + 1);
            // Days are 1-based. Only the button matching the saved DailyRewardDay is enabled.
            if (i + 1 == SaveData.DailyRewardDay)
                Days[i].EnableButton();
            else
                Days[i].DisableButton();
            if (!_subscribed)
                Days[i].OnClicked += onDayClicked;
        }
        _subscribed = true;
    }

    void onDayClicked()
    {
        int day = SaveData.DailyRewardDay;
        // Day 1 reads AwardDatas[0].
        DayAwardData dayData = _manager.AwardDatas[day - 1];
        // The integer Random.Range excludes its upper bound, so each award of the day is equally
        // likely.
        AwardData awardData = dayData.Awards[Random.Range(0, dayData.Awards.Length)];
        _award = new DailyRewardLoot(dayData, GamePopup, _manager).GenerateAward(awardData);

        // CountText shows the count for coins and tickets and the avatar index for avatars. Any
        // other item type leaves the previous text.
        switch (_award.ItemType)
        {
            case DailyRewardItem.Coin:
                CountText.text = ((CoinAwardContent)_award).Count.ToString();
                break;
            case DailyRewardItem.Ticket:
                CountText.text = ((TicketAwardContent)_award).Count.ToString();
                break;
            case DailyRewardItem.Avatar:
                CountText.text = ((AvatarAwardContent)_award).AvatarIndex.ToString();
                break;
        }
        VideoCountText.text = _award.VideoCount.ToString();
        VideoTypeText.text = _award.VideoRewardType.ToString();
        AwardPanel.SetActive(true);
    }

    public void Claim()
    {
        // Claim and ClaimWithVideo need onDayClicked to have built `_award` first.
        _award.Claim();
        close();
    }

    public void ClaimWithVideo()
    {
        _award.ClaimWithVideo();
        close();
    }

    void close()
    {
        // close drops the award, lets the manager record the claim, then hides the window.
        _award = null;
        _manager.OnDailyRewardClaim();
        gameObject.SetActive(false);
    }
}
