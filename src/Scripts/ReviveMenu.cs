/*
 * Shows the revive prompt. OnEnable displays the coin cost and the player's total coins, counting
 * saved shop coins plus this run's coins, and enables the ad and purchase buttons. If neither
 * button is usable, it closes straight into game over. Update runs an unscaled countdown that
 * drains AutoCloseImage and ends the game once AutoCloseTime passes; a timer at or below -1 stops
 * it. Buying a revive takes shop coins first, then run coins, and raises both the next coin cost
 * and the ad score threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviveMenu : MonoBehaviour
{

    public int CoinBaseValue = 150;
    public int AdBaseValue = 100;
    public float AdValueMult = 2.5f;
    /// <summary>
    /// Grows with the revive count n as 150 × floor(3.33^n): 150, then 450, then 150 × 11 = 1650.
    /// </summary>
    int currentCost { get { return CoinBaseValue * Mathf.FloorToInt(Mathf.Pow(3.33f, adReviveCount + coinReviveCount)); } }
    public Image AutoCloseImage;
    public AnimatedButton ReviveAdButton;
    public float AutoCloseTime = 6;

    int adReviveCount;
    int coinReviveCount;
    float timer;

    public void OnClickRevivePurchase()
    {
        var cost = currentCost;
        // The check spans both coin pools, so a purchase succeeds even when shop coins alone fall
        // short.
        if (Shop.GetCoins() + (int)GameManager.Instance.Coin >= cost)
        {
            // Cancel Timer
            timer = -2;
            // Payment
            if (Shop.GetCoins() >= cost)
            {
                Shop.SpendCoins(cost);
            }
            // Payment 2
            else
            {
                // With a cost of 450 and 300 shop coins, the shop is emptied and the remaining 150
                // comes from the run's coins.
                var rest = cost - Shop.GetCoins();
                Shop.SpendCoins(Shop.GetCoins());
                GameManager.Instance.Coin -= rest;
            }
            // Revive
            GameManager.Instance.Revive();
            coinReviveCount++;
            // The ad threshold is multiplied by AdValueMult and truncated to int, so 100 becomes
            // 250.
            AdBaseValue = (int)(AdBaseValue * AdValueMult);
            gameObject.SetActive(false);
        }
    }

    public void OnClickCancel()
    {
        gameObject.SetActive(false);
        GameManager.Instance.GameOver();
    }

    void Awake()
    {
        GameManager.Instance.OnGameOver += onGameOver;
    }

    void Start()
    {
        var skills = Resources.Load<SkillCollection>("Skills");
        var totalWeight = skills.GetTotalWeight();
        var unlockedWeight = skills.GetUnlockedWeight();

        // Raises the ad threshold by up to 350 as skill weight unlocks, plus the dynamic
        // difficulty.
        AdBaseValue += (int)(Util.Remap(unlockedWeight, 0.0f, totalWeight, 0.0f, 350.0f) + GameManager.Instance.DynamicDifficalty);
    }

    void Update()
    {
        if (timer > -1f)
        {
            timer += Time.unscaledDeltaTime;
            AutoCloseImage.fillAmount = 1f - (timer / AutoCloseTime);
            if (timer > AutoCloseTime)
            {
                gameObject.SetActive(false);
                GameManager.Instance.GameOver();
            }
        }
    }

    void OnApplicationPause(bool value)
    {
        InGameUI.Instance.LockUI(false);
    }

    void OnEnable()
    {
        var coins = Shop.GetCoins() + (int)GameManager.Instance.Coin;

        transform.Find("CostText").GetComponent<Text>().text = currentCost.ToString();
        transform.Find("ShopCoin").GetComponent<Text>().text = coins.ToString();

        // An ad revive needs the current score to exceed AdBaseValue.
        var canAd = GameManager.Instance.Score > AdBaseValue;
        transform.Find("ReviveAd").GetComponent<AnimatedButton>().Interactable = canAd;

        var canPurchase = coins >= currentCost;
        transform.Find("RevivePurchase").GetComponent<AnimatedButton>().Interactable = canPurchase;

        // Resetting to 0 restarts the auto-close countdown each time the menu opens.
        timer = 0;

        if (!canAd && !canPurchase)
        {
            gameObject.SetActive(false);
            GameManager.Instance.GameOver();
        }
    }

    void onGameOver()
    {
    }
}
