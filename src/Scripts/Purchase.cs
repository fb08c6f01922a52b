/// <summary>
/// Purchase details that JsonUtility parses from a successful result's data string.
/// </summary>
public class Purchase
{
    public string startTime;
    public bool autoRenewing;
    public int purchaseState;
    public string purchaseTime;
    public string productId;
}
