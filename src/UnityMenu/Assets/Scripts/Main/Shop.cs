/*
 * Static coin wallet kept in SaveData. Adding or spending saves at once and raises
 * OnCoinValueChanged with the signed change. Session totals for collected and spent coins are
 * counted separately.
 */
using System;

public static class Shop {
    /// <summary>
    /// The empty default handler lets the event be raised when nobody has subscribed.
    /// </summary>
    public static event Action<int> OnCoinValueChanged = (int a) => { };
    public static int TotalCoinCollected { get; private set; }
    public static int TotalCoinSpend { get; private set; }
    
    static bool init = false;
    public static void Init() {
        if (!init) {
            init = true;
        }
    }
    public static int GetCoins() {
        return SaveData.Coins;
    }
    public static void AddCoins(int value) {
        SaveData.Coins += value;
        SaveData.Save();
        OnCoinValueChanged(value);

        TotalCoinCollected += value;
    }
    public static void SpendCoins(int value) {
        SaveData.Coins -= value;
        SaveData.Save();
        // Listeners get the negative amount, such as -50 for spending 50.
        OnCoinValueChanged(-value);

        TotalCoinSpend += value;
    }
}
