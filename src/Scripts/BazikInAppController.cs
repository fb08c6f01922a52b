/*
 * Drives a one-product purchase screen. After a delay it asks the sibling BazikStoreHandler to buy
 * and listens to that handler's static events. On success it loads SceneName. On an initialization
 * or purchase failure it fills errorDialog with a Settings message chosen by error code. Some
 * codes also reveal button and store a retry or download action in ButtonClick, which OpenUrl
 * runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(BazikStoreHandler))]
public class BazikInAppController : MonoBehaviour
{
    [Header("The scene will be loading after subscribing.")]
    public string SceneName = "Game";
    public float Delay = 2f;

    public GameObject errorDialog;
    public Text txtErrorDialog;
    public Button button;

    /// <summary>
    /// Assigned only in the code-10 and code-2 failure branches, which also reveal button; OpenUrl
    /// runs whichever was assigned last.
    /// </summary>
    System.Action<string> ButtonClick;

    /// <summary>
    /// The handler's events are static, so removing the handlers in OnDisable keeps a disabled or
    /// destroyed controller from being called.
    /// </summary>
    private void OnEnable()
    {
        BazikStoreHandler.initializeFailedEvent += initializeFailed;
        BazikStoreHandler.purchasedFailedEvent += purchasedFailed;
        BazikStoreHandler.purchasedSuccessfulEvent += purchasedSuccessful;
    }

    private void OnDisable()
    {
        BazikStoreHandler.initializeFailedEvent -= initializeFailed;
        BazikStoreHandler.purchasedFailedEvent -= purchasedFailed;
        BazikStoreHandler.purchasedSuccessfulEvent -= purchasedSuccessful;
    }
    

    /// <summary>
    /// Waits Delay seconds (2 by default) before the first BuyProduct. That first call only starts
    /// the billing service; the purchase itself is launched from the handler's initialization
    /// callback.
    /// </summary>
    System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(Delay);

        GetComponent<BazikStoreHandler>().BuyProduct();
    }

    public void purchasedSuccessful(Purchase purchaseInfo)
    {
        SceneManager.LoadScene(SceneName);

        Debug.Log("ProductId:" + purchaseInfo.productId + "\n" +
             "PurchaseTime:" + purchaseInfo.purchaseTime + "\n");
    }

    /// <summary>
    /// Maps a purchase error code to a Messages entry: -1 (empty result) and 6 (unparsable result)
    /// share Messages[6]. Codes not listed leave the dialog text as the literal "null".
    /// </summary>
    public void purchasedFailed(int errorCode, string info)
    {
        string massage = "null";

        switch (errorCode)
        {
            case -1:
            case 6:
                massage = Settings.Instance.Messages[6];
                break;
            case 10:
                massage = Settings.Instance.Messages[10];

                button.gameObject.SetActive(true);
                button.GetComponentInChildren<Text>().text = Settings.Instance.getSubscribe;
                // The retry ignores the url argument and just calls BuyProduct again.
                ButtonClick = (url) => { GetComponent<BazikStoreHandler>().BuyProduct(); };

                break;
            case 11:
                massage = Settings.Instance.Messages[11];
                break;
            case 12:
                massage = Settings.Instance.Messages[12];

                break;
        }

        Debug.Log("errorCode: " + errorCode + ", " + info + "\n");

        txtErrorDialog.text = massage;
        errorDialog.SetActive(true);
    }
    /// <summary>
    /// Same pattern for initialization failures, but -1 and 6 map to Messages[0], and codes 1 to 5
    /// each map to their own index.
    /// </summary>
    public void initializeFailed(int errorCode, string info)
    {
        string massage = "null";

        switch (errorCode)
        {
            case -1:
            case 6:
                massage = Settings.Instance.Messages[0];
                break;

            case 1:
                massage = Settings.Instance.Messages[1];
                break;

            case 2:
                massage = Settings.Instance.Messages[2];

                button.gameObject.SetActive(true);
                button.GetComponentInChildren<Text>().text = Settings.Instance.download;
                // Here the url passed to OpenUrl is opened.
                ButtonClick = (url) => { Application.OpenURL(url); };

                break;
            case 3:
                massage = Settings.Instance.Messages[3];
                break;
            case 4:
                massage = Settings.Instance.Messages[4];
                break;
            case 5:
                massage = Settings.Instance.Messages[5];
                break;
        }

        Debug.Log("errorCode: " + errorCode + ", " + info + "\n");

        txtErrorDialog.text = massage;
        errorDialog.SetActive(true);
    }
    /// <summary>
    /// Used as the button's click target; the string only matters for the download action.
    /// </summary>
    public void OpenUrl(string url) 
    {
        ButtonClick(url);
    }
    public void Exit()
    {
        Application.Quit();
    }
}
