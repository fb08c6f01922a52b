// The player's saved progress and settings, kept in PlayerPrefs
using System;
using UnityEngine;

public static class SaveData
{
    /// <summary>
    /// Starts as an empty delegate so the setter can raise it without a null check. It receives the
    /// new ticket count.
    /// </summary>
    public static event Action<int> OnTicketsValueChanged = (t) => { };

    /// <summary>
    /// Each property reads and writes PlayerPrefs directly with no cache. Writes reach disk on Save
    /// or when the application quits.
    /// </summary>
    public static int Coins { get { return GetInt("Coins", 0); } set { SetInt("Coins", value); } }
    public static int Tickets
    {
        get { return GetInt("Tickets", 0); }
        set
        {
            SetInt("Tickets", value);
            OnTicketsValueChanged(value);
        }
    }
    public static int BestScore { get { return GetInt("BestScore", 0); } set { SetInt("BestScore", value); } }
    public static int BadgeIndex { get { return GetInt("BadgeIndex", 0); } set { SetInt("BadgeIndex", value); } }
    public static int AvatarIndex { get { return GetInt("AvatarIndex", 0); } set { SetInt("AvatarIndex", value); } }
    /// <summary>
    /// Defaults to 1, which is the first value LeagueManager compares a server division against.
    /// </summary>
    public static int DivisionPosition { get { return GetInt("DivisionPosition", 1); } set { SetInt("DivisionPosition", value); } }
    /// <summary>
    /// Defaults to tilt (0) until a control type is chosen.
    /// </summary>
    public static int InputType { get { return GetInt("InputType", global::InputType.Tilt); } set { SetInt("InputType", value); } }
    public static int MissionGroupIndex { get { return GetInt("MissionGroupIndex", 0); } set { SetInt("MissionGroupIndex", value); } }
    public static int MissionBuyCount { get { return GetInt("MissionBuyCount", 0); } set { SetInt("MissionBuyCount", value); } }
    public static int SubmitCount { get { return GetInt("SubmitCount", 0); } set { SetInt("SubmitCount", value); } }
    public static int SubmitScoreAccum { get { return GetInt("SubmitScoreAccum", 0); } set { SetInt("SubmitScoreAccum", value); } }
    /// <summary>
    /// The day is 1-based, so the first ever reward day is 1.
    /// </summary>
    public static int DailyRewardDay { get { return GetInt("DailyRewardDay", 1); } set { SetInt("DailyRewardDay", value); } }
    public static int BadDailyRewardRemainingCounter { get { return GetInt("BadDailyRewardRemainingCounter", 0); } set { SetInt("BadDailyRewardRemainingCounter", value); } }
    /// <summary>
    /// Stored as a string because PlayerPrefs has only int, float and string values.
    /// </summary>
    public static long DailyRewardLastClaim { get { return GetLong("DailyRewardLastClaim"); } set { SetLong("DailyRewardLastClaim", value); } }
    /// <summary>
    /// Kept as ticks. An unset key reads 0 ticks, which is DateTime.MinValue.
    /// </summary>
    public static DateTime LastTimeAdSeen { get { return new DateTime(GetLong("LastTimeAdSeen")); } set { SetLong("LastTimeAdSeen", value.Ticks); } }
    public static string PlayerPerformance { get { return PlayerPrefs.GetString("PlayerPerformance", ""); } set { PlayerPrefs.SetString("PlayerPerformance", value); } }
    public static string Username { get { return PlayerPrefs.GetString("Username", ""); } set { PlayerPrefs.SetString("Username", value); } }

    public static bool SoundEnabled { get { return GetBool("SoundEnabled", true); } set { SetBool("SoundEnabled", value); } }
    public static bool MusicEnabled { get { return GetBool("MusicEnabled", true); } set { SetBool("MusicEnabled", value); } }
    public static bool TutorialPassed { get { return GetBool("TutorialPassed", false); } set { SetBool("TutorialPassed", value); } }
    public static bool ShopTutorialPassed { get { return GetBool("ShopTutorialPassed", false); } set { SetBool("ShopTutorialPassed", value); } }
    public static bool LeagueTutorialPassed { get { return GetBool("LeagueTutorialPassed", false); } set { SetBool("LeagueTutorialPassed", value); } }
    public static bool ScoreSubmitTutorial { get { return GetBool("ScoreSubmitTutorial", false); } set { SetBool("ScoreSubmitTutorial", value); } }
    public static bool ShowLeagueButton { get { return GetBool("ShowLeagueButton", false); } set { SetBool("ShowLeagueButton", value); } }
    public static bool FirstSkill { get { return GetBool("FirstSkill", false); } set { SetBool("FirstSkill", value); } }
    public static bool FirstSkillBranch { get { return GetBool("FirstSkillBranch", false); } set { SetBool("FirstSkillBranch", value); } }
    public static bool RateDiscarded { get { return GetBool("RateDiscarded", false); } set { SetBool("RateDiscarded", value); } }
    public static bool InAppBuff { get { return GetBool("InAppBuff", false); } set { SetBool("InAppBuff", value); } }
    public static bool InAppPurchaseForDailyReward { get { return GetBool("InAppPurchaseForDailyReward", false); } set { SetBool("InAppPurchaseForDailyReward", value); } }
    public static bool IsRegistered { get { return GetBool("IsRegistered", false); } set { SetBool("IsRegistered", value); } }

    public static bool IsSkillUnlocked(string name)
    {
        // Each skill flag has its own key: the prefix plus the skill name.
        return GetBool("Skill_" + name, false);
    }

    public static void UnlockSkill(string name, bool value)
    {
        SetBool("Skill_" + name, value);
    }

    public static bool IsMissionDone(int index)
    {
        // Keys are per slot (0 to 2), not per group. MissionManager clears them itself whenever
        // the group changes.
        return GetBool("MissionDone_" + index, false);
    }

    public static void SetMissionDone(int index, bool value)
    {
        SetBool("MissionDone_" + index, value);
    }

    public static void UnlockAvatar(int index)
    {
        // Only ever sets the flag to true; there is no way here to lock an avatar again.
        SetBool("Avatar_" + index, true);
    }

    public static bool IsBuffUnlocked(BuffType buff)
    {
        // The collection is loaded from Resources on every call.
        var missions = Resources.Load<MissionCollection>("Missions");
        // Once any badge is earned, every group counts as finished. Otherwise only groups before
        // the current one count, so BadgeIndex 0 with MissionGroupIndex 2 checks groups 0 and 1.
        int completed = BadgeIndex > 0 ? missions.Count : MissionGroupIndex;
        for (int i = 0; i < completed; i++)
        {
            // Reward and buff are matched by enum name: MissionReward.Magnet matches
            // BuffType.Magnet, and None never matches.
            if (missions[i].Reward.ToString() == buff.ToString())
            {
                return true;
            }
        }
        return false;
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static void ClearAll()
    {
        // Deletes every PlayerPrefs key, including keys not written through this class, then
        // writes to disk at once.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    static bool GetBool(string key, bool defaultValue)
    {
        // Any non-zero stored int reads as true.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    static long GetLong(string key)
    {
        // An unset key parses as 0; a non-numeric string makes long.Parse throw.
        return long.Parse(PlayerPrefs.GetString(key, "0"));
    }

    static void SetLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }
}
