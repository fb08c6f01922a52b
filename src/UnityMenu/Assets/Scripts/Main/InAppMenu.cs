/*
 * Shows the coin balance from Shop, refreshing it on enable and on each coin change while active,
 * and plays a reward popup with the changed amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppMenu : MonoBehaviour {
    public Text CoinsText;
    public GameObject CoinReward;

    void Start() {
        Shop.OnCoinValueChanged += onCoinChanged;
    }

    void OnDestroy() {
        // Shop's event is static, so the handler must be removed or it keeps firing after this
        // object is destroyed.
        Shop.OnCoinValueChanged -= onCoinChanged;
    }

    void OnEnable() {
        CoinsText.text = Shop.GetCoins().ToString();
    }

    void onCoinChanged(int amount) {
        // Changes while inactive are ignored; OnEnable re-reads the balance instead.
        if (gameObject && gameObject.activeSelf) {
            CoinsText.text = Shop.GetCoins().ToString();

            CoinReward.GetComponent<Text>().text = "+ " + amount;
            CoinReward.GetComponent<Animator>().SetTrigger("Play");
        }
    }
}
