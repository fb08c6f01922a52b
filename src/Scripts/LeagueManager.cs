/*
 * Logs the device into the league service as a guest, registering it first when no guest exists.
 * It then pushes the accumulated score and profile values and reads back the division. Each call
 * runs in the previous call's success callback, so the chain stops at the first failure. Failures
 * in the guest check, guest registration or login report onDone(false). Failures from league
 * registration onward go to onFail with the error text. The division read from the server is
 * always saved, and a change also opens the promotion popup.
 */
using System;
using UnityEngine;

public class LeagueManager : MonoBehaviour
{
    private const string LeagueId = "1";

    public static LeagueManager Instance;

    /// <summary>
    /// The device id serves as the guest identity for every call.
    /// </summary>
    public static string DeviceId => SystemInfo.deviceUniqueIdentifier;

    public Sprite[] AvatarSprite;
    public Sprite[] BadgeSprites;
    public Sprite[] BorderSprites;
    public Sprite[] DivisionSprite;
    public int[] DivisionStarCount;
    public PromotionPopup PromotionPopup;

    private void Awake()
    {
        Instance = this;
    }

    public static void TryLogin(Action<bool> onDone, Action<string> onFail)
    {
        // Drops the error text and reports failure through onDone(false).
        Action<string> refused = error => onDone(false);
        ObrarexService.ExistGuest(DeviceId, exists =>
        {
            if (exists)
                login(onDone, onFail, refused);
            else
                ObrarexService.RegisterAsGuest(DeviceId, registered => login(onDone, onFail, refused), refused);
        }, refused);
    }

    private static void login(Action<bool> onDone, Action<string> onFail, Action<string> refused)
    {
        ObrarexService.LoginAsguest(DeviceId, player =>
            ObrarexService.RegisterToLeague(LeagueId, registered =>
            {
                SaveData.IsRegistered = registered;
                ObrarexService.Inc_Value("score", SaveData.SubmitScoreAccum, LeagueId, score =>
                {
                    // The accumulator is reset only after the increment succeeds, so a failed
                    // submit keeps its points for the next login.
                    SaveData.SubmitScoreAccum = 0;
                    ObrarexService.Set_Value("BestScore", SaveData.BestScore.ToString(), LeagueId, best =>
                    ObrarexService.Set_Value("AvatarIndex", SaveData.AvatarIndex.ToString(), LeagueId, avatar =>
                    ObrarexService.Set_Value("BadgeIndex", SaveData.BadgeIndex.ToString(), LeagueId, badge =>
                    ObrarexService.GetMyDivision(LeagueId, division =>
                    {
                        var previous = SaveData.DivisionPosition;
                        SaveData.DivisionPosition = division.position;
                        // DivisionPosition defaults to 1, so a first login compares the server's
                        // position against 1. The popup needs a live Instance, but the position is
                        // stored either way.
                        if (previous != division.position && Instance != null)
                        {
                            Instance.PromotionPopup.PrevDivision = previous;
                            Instance.PromotionPopup.NextDivision = division.position;
                            Instance.PromotionPopup.gameObject.SetActive(true);
                        }
                        onDone(true);
                    }, onFail), onFail), onFail), onFail);
                }, onFail);
            }, onFail), refused);
    }
}
