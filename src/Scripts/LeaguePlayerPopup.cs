/*
 * Fills a league player card from a PlayerData entry. The local player's values come from
 * SaveData, and everyone else's come from the entry's stored ints. Badge and border sprites are
 * then chosen from LeagueManager's arrays by badge index.
 */
using static ObrarexService;
using UnityEngine;
using UnityEngine.UI;

public class LeaguePlayerPopup : MonoBehaviour
{
    public Image Avatar;
    public Image Badge;
    public Image Border;
    public Text Name;
    public Text BestScore;
    public void SyncPlayerPopup(PlayerData data)
    {
        int badgeIndex;
        // The local player's entry is recognised by its username matching the device id, so their
        // own card shows current saved values.
        if (data.userInfo.username == LeagueManager.DeviceId)
        {
            Name.text = SaveData.Username;
            BestScore.text = SaveData.BestScore.ToString();
            Avatar.sprite =
             LeagueManager.Instance.AvatarSprite[SaveData.AvatarIndex];
            badgeIndex = SaveData.BadgeIndex;
        }
        else
        {
            Name.text = data.userInfo.name;
            BestScore.text = data.GetInt("BestScore").ToString();
            Avatar.sprite =
             LeagueManager.Instance.AvatarSprite[data.GetInt("AvatarIndex")];
            // Other players' badge index is capped at 5 before it is used to index the sprite
            // arrays.
            badgeIndex = Mathf.Min(5, data.GetInt("BadgeIndex"));
        }
        if (badgeIndex == 0)
            Badge.enabled = false;
        else
        {
            Badge.enabled = true;
            Badge.sprite =
            LeagueManager.Instance.BadgeSprites[badgeIndex - 1];
        }
        // Border uses badgeIndex directly while Badge uses badgeIndex - 1, so index 0 still picks
        // a border but hides the badge.
        Border.sprite = LeagueManager.Instance.BorderSprites[badgeIndex];
    }
}
