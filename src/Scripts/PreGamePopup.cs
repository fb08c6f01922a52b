/*
 * Prices a score-submitting run in coins or tickets and then loads the Game scene. OnEnable
 * computes the coin cost through GetCoinCost and shows it. It then shows the ticket button when
 * enough tickets are saved, and the coin Yes button otherwise. The Yes, ticket and No handlers all
 * end in playGame, which records whether this run submits a score. Both paying paths also
 * increment SaveData.SubmitCount, which feeds the curve part of the next coin cost.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PreGamePopup : MonoBehaviour
{

    public AnimationCurve Curve;
    public CurveRemap01 CurveRemap;
    public AnimatedButton Yes;
    public AnimatedButton No;
    public GameObject Tutorial;
    public GameObject NoMoney;
    public AnimatedButton TicketButton;
    public Text CoinCostText;
    /// <summary>
    /// Indexed by SaveData.BadgeIndex capped at 3, so every badge index above 3 adds the last
    /// entry, 3500.
    /// </summary>
    public int[] BadgeCost = { 0, 500, 1500, 3500 };
    public int ticketPrice = 5;
    int coinCost = 0;

    public void GotoShop()
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            MainMenu.Instance.GoToScreen("InAppPanel");
        }
        else
        {
            MainMenu.ForcePage = "InAppPanel";
            Loading.LoadScene("MainMenu");
        }
    }

    void OnEnable()
    {
        Yes.Interactable = true;
        GetCoinCost();
        CoinCostText.text = coinCost.ToString();

        if (Tutorial != null)
        {
            var show = !SaveData.ScoreSubmitTutorial;
            No.Interactable = !show;
            if (show)
            {
                SaveData.ScoreSubmitTutorial = true;
                Tutorial.SetActive(true);
                // On the first showing the player is granted exactly the cost in coins, and No is
                // disabled, so the tutorial run is submitted at no net coin loss.
                Shop.AddCoins(coinCost);
            }
        }

        if (SaveData.Tickets >= ticketPrice)
        {
            TicketButton.Interactable = true;
            TicketButton.GetComponentInChildren<Text>().text = ticketPrice.ToString();
            TicketButton.gameObject.SetActive(true);
            Yes.gameObject.SetActive(false);
        }
        else
        {
            TicketButton.gameObject.SetActive(false);
            Yes.gameObject.SetActive(true);
        }

    }

    public void OnPressYes()
    {
        if (Shop.GetCoins() >= coinCost)
        {
            Shop.SpendCoins(coinCost);
            SaveData.SubmitCount++;
            playGame(true);
        }
        else
        {
            // Yes stays disabled until OnEnable runs again and re-enables it.
            Yes.Interactable = false;
            NoMoney.SetActive(true);
        }
    }

    public void OnPressNo()
    {
        playGame();
    }

    public void OnPressTicket()
    {
        if (SaveData.Tickets >= ticketPrice)
        {
            SaveData.Tickets -= ticketPrice;
            SaveData.SubmitCount++;
            playGame(true);
        }
    }

    public int GetCoinCost()
    {
        // The total is the curve value for the submit count, plus the badge cost, plus the
        // unlocked skill weight passed through Util.Remap from 0–totalWeight into 0–1000, each
        // part truncated to int.
        coinCost = (int)CurveRemap.Evaluate(Curve, SaveData.SubmitCount);

        SkillCollection skills = Resources.Load<SkillCollection>("Skills");
        float totalWeight = skills.GetTotalWeight();
        float unlockedWeight = skills.GetUnlockedWeight();

        coinCost += BadgeCost[Mathf.Min(3, SaveData.BadgeIndex)];

        coinCost += (int)Util.Remap(unlockedWeight, 0, totalWeight, 0, 1000);

        return coinCost;
    }

    void playGame(bool submit = false)
    {
        GameManager.SubmitScoreThisGame = submit;
        GameManager.ForceTutorial = false;
        Time.timeScale = 1.0f;
        Loading.LoadScene("Game");
    }
}
