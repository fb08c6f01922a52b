/*
 * Shows the player's coin total on the lose menu. While reward is positive, the displayed number
 * counts up by one each frame until it reaches Coin plus reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoseMenuAd : MonoBehaviour
{
    public AnimationCurve Curve;
    public float From1;
    public float To1;
    public float From2;
    public float To2;
    public Text CoinResult;
    public GameObject CoinReward;
    public GameObject Glow;
    public AnimatedButton Button;
    void OnApplicationPause(bool value)
    {
        InGameUI.Instance.LockUI(false);
    }

    void Start()
    {
        CoinResult.text = GameManager.Instance.Coin.ToString();
    }

    int reward;
    void Update()
    {
        if (reward > 0)
        {
            // The current count is read back from the label text, so the label itself holds the
            // animation state.
            int displayCoin = int.Parse(CoinResult.text);
            int targetCoin = (int)GameManager.Instance.Coin+ reward;
            
            if (displayCoin >= targetCoin)
            {
                reward = 0;
                return;
            }

            CoinResult.text = (++displayCoin).ToString();
        }
    }

    int calcReward(int coin)
    {
        // Coin is clamped into From1..To1, normalized to 0..1, shaped by Curve, then mapped into
        // From2..To2. For example, with From1 0, To1 100 and coin 50, the normalized value is 0.5;
        // if Curve keeps 0.5, From2 10 and To2 20 give 15.
        coin = (int)Mathf.Clamp(coin, From1, To1);
        float x = Curve.Evaluate((coin - From1) / (To1 - From1));

        return (int)Mathf.Lerp(From2, To2, x);
    }
}
