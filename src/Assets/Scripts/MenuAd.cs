/*
 * Shows a menu ad button that becomes clickable 20 minutes after SaveData.LastTimeAdSeen, with a
 * countdown text in the meantime. Its coin reward grows with the total weight of unlocked skills.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuAd : MonoBehaviour
{
    private const float AdTime = 1200f;//20 mins

    public GameObject Icon;

    public Button Button;
    public Image Highlight;
    public Text TimerText;
    public Text GoldReward;

    public int Base = 20;
    public int Multiplier = 2;

    private float adTimeRemain;

    public void ShowMenuAd()
    {
        MainMenu.Instance.LockUI(true);
        // Locks the main menu UI and schedules the unlock after 10 seconds through Timer.New.
        Timer.New(10.0f, true, () => { MainMenu.Instance.LockUI(false); });
    }

    private void Start()
    {
        gameObject.SetActive(SaveData.TutorialPassed);
        var elapsed = (float)(DateTime.Now - SaveData.LastTimeAdSeen).TotalSeconds;
        // Example: an ad last seen 900 seconds ago leaves 300 seconds, shown as "5:00". A negative
        // result makes the button clickable at once.
        adTimeRemain = AdTime - elapsed;

        if (adTimeRemain < 0)
        {
            makeClickable(true);
        }
        else
        {
            makeClickable(false);
        }

        GoldReward.text = getCurrentReward().ToString();
    }

    private void Update()
    {
        // The countdown runs only while the timer text is shown, which makeClickable(false) turns
        // on.
        if (TimerText.enabled)
        {
            adTimeRemain -= Time.deltaTime;
            var time = TimeSpan.FromSeconds(adTimeRemain);
            TimerText.text = string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
            if (adTimeRemain <= 0)
            {
                makeClickable(true);
            }
        }
    }

    private void makeClickable(bool value)
    {
        Button.interactable = value;
        Highlight.enabled = value;
        Icon.SetActive(value);
        TimerText.enabled = !value;
        if (value) GoldReward.text = getCurrentReward().ToString();
    }

    private int getCurrentReward()
    {
        // Example: unlocked skills with a total weight of 15 give 20 + 15 * 2 = 50 with the
        // default field values.
        return Base + getTotalWeightFromSkillTree() * Multiplier;
    }

    private int getTotalWeightFromSkillTree()
    {
        int weight = 0;
        SkillCollection skills = Resources.Load<SkillCollection>("Skills");
        for (int i = 0; i < skills.Count; i++)
        {
            if (skills[i].Unlocked)
            {
                weight += skills[i].Weight;
            }
        }

        return weight;
    }
}
