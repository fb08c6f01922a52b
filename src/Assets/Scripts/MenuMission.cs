/*
 * Shows the current group of three missions from the "Missions" collection and lets the player buy
 * the completion of each one for coins, at a price that rises with every purchase. When a purchase
 * completes all three, SaveData moves to the next group. After the last group it wraps to the
 * first and raises BadgeIndex. The images, done marks, prices and reward sprite are then redrawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuMission : MonoBehaviour
{
    public int BaseCost = 100;
    /// <summary>
    /// Growth factor applied to the price for each mission bought; see getCurrentPrice.
    /// </summary>
    [Range(1, 4)]
    public float Multiplier = 1.07f;

    public Sprite[] RewardSprites;
    /// <summary>
    /// Indexed by the numeric MissionType value, so the entry for every type used in a group must
    /// be set.
    /// </summary>
    public GameObject[] MissionImages;
    public Image[] DoneImages;
    public GameObject[] BuyButtons;
    public Text[] PriceTexts;
    public Image RewardImage;
    public RectTransform Image1;
    public RectTransform Image2;
    public RectTransform Image3;
    public Text GroupIndexText;

    private void Start()
    {
        var missions = Resources.Load<MissionCollection>("Missions");
        var index = SaveData.MissionGroupIndex;
        var currentGroup = missions[index];
        GroupIndexText.text = (index + 1).ToString();

        DisableMissionImages();
        SetMissionImages(currentGroup.Missions[0], Image1);
        SetMissionImages(currentGroup.Missions[1], Image2);
        SetMissionImages(currentGroup.Missions[2], Image3);

        RewardImage.sprite = RewardSprites[currentGroup.RewardIndex];
    }

    /// <summary>
    /// Runs each time the panel is shown, so button states follow the current coins and purchase
    /// count.
    /// </summary>
    private void OnEnable()
    {
        setDoneBuyVisibility();
        setPriceText();
    }

    private void DisableMissionImages()
    {
        for (var i = 0; i < MissionImages.Length; i++)
        {
            if (MissionImages[i] != null) MissionImages[i].SetActive(false);
        }
    }

    private void SetMissionImages(Mission mission, RectTransform target)
    {
        var go = MissionImages[(int)mission.Type];
        go.SetActive(true);
        var rt = go.GetComponent<RectTransform>();
        // The image for the mission type takes the position and size of the placeholder slot it is
        // shown in.
        rt.anchoredPosition = target.anchoredPosition;
        rt.sizeDelta = target.sizeDelta;
        var text = rt.Find("Text");
        if (text)
        {
            text.GetComponent<Text>().text = mission.Value.ToString();
        }
    }

    private int getCurrentPrice()
    {
        // Example: BaseCost 100, Multiplier 1.07 and three missions already bought give 100 *
        // 1.225 = 122.5, which truncates to 122.
        return (int)(BaseCost * Mathf.Pow(Multiplier, SaveData.MissionBuyCount));
    }

    private void setPriceText()
    {
        int price = getCurrentPrice();
        for (int i = 0; i < 3; i++)
        {
            PriceTexts[i].text = price.ToString();
        }
    }

    private void setDoneBuyVisibility()
    {
        int price = getCurrentPrice();
        for (int i = 0; i < 3; i++)
        {
            bool isDone = SaveData.IsMissionDone(i);
            DoneImages[i].enabled = isDone;
            // A buy button is usable only for an unfinished mission that the player can afford.
            BuyButtons[i].GetComponent<AnimatedButton>().Interactable = !isDone && Shop.GetCoins() >= price;
        }
    }

    public void BuyMisson(int idx)
    {
        int price = getCurrentPrice();
        if (Shop.GetCoins() >= price)
        {
            Shop.SpendCoins(price);
            SaveData.MissionBuyCount++;
            SaveData.SetMissionDone(idx,true);
            setDoneBuyVisibility();
            setPriceText();

            for (int i = 0; i < 3; i++)
            {
                // Any unfinished mission ends the purchase here and keeps the current group.
                if(!SaveData.IsMissionDone(i))
                    return;
            }


            //In this case : all three missions have been done
            var missions = Resources.Load<MissionCollection>("Missions");
            SaveData.MissionGroupIndex++;

            // Past the last group, the index wraps to 0 and BadgeIndex goes up by one.
            if (SaveData.MissionGroupIndex >= missions.Count)
            {
                SaveData.BadgeIndex++;
                SaveData.MissionGroupIndex = 0;
            }

            var currentGroup = missions[SaveData.MissionGroupIndex];
            GroupIndexText.text = (SaveData.MissionGroupIndex + 1).ToString();

            DisableMissionImages();
            SetMissionImages(currentGroup.Missions[0], Image1);
            SetMissionImages(currentGroup.Missions[1], Image2);
            SetMissionImages(currentGroup.Missions[2], Image3);

            for (int i = 0; i < 3; i++)
            {
                // Done flags are cleared, so every mission in the new group starts unfinished.
                SaveData.SetMissionDone(i,false);
                DoneImages[i].enabled = false;
            }

            RewardImage.sprite = RewardSprites[currentGroup.RewardIndex];
            setDoneBuyVisibility();
            setPriceText();
        }
    }
}
