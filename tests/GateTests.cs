/*
 * Tests the subscription gate scene. LoadGate registers that scene's builder, which creates the
 * store handler, the controller, and an error dialog whose button starts hidden. It also registers
 * a "Game" scene that only creates a marker object. Each test then does one of three things: lets
 * time pass, answers the billing check through AnswerPaidForTest, or calls the handler's callbacks
 * directly. It then checks the dialog text against Settings.Instance messages and checks which
 * scene is active.
 */
using ir.irancell.bazik.y.iab;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// issue 2: the start, the Bazik subscription gate
public class GateTests : TestWorld
{
    /// <summary>
    /// Set inside the scene builder, so it only has a value once the gate scene has loaded.
    /// </summary>
    BazikInAppController gate;

    void LoadGate()
    {
        Load("Bazik", () =>
        {
            var go = new GameObject("BazikStoreHandler");
            go.AddComponent<BazikStoreHandler>();
            gate = go.AddComponent<BazikInAppController>();
            gate.errorDialog = new GameObject("ErrorDialog");
            gate.txtErrorDialog = Make<Text>("Text", gate.errorDialog.transform);
            gate.button = Make<Button>("Button", gate.errorDialog.transform);
            Make<Text>("Label", gate.button.transform);
            // The dialog and its button start hidden, so later checks show that the controller
            // turned them on.
            gate.button.gameObject.SetActive(false);
            gate.errorDialog.SetActive(false);
        });
        // The game scene holds just "GameLoaded", so finding that object proves the gate moved on.
        Host.RegisterScene("Game", () => new GameObject("GameLoaded"));
    }

    [Fact]
    public void UnpaidShowsNotSubscribedAndLoadsNothing()
    {
        LoadGate();
        // Three seconds pass with no paid answer given.
        Host.RunSeconds(3);
        Assert.True(gate.errorDialog.activeSelf);
        Assert.Equal(Settings.Instance.Messages[10], gate.txtErrorDialog.text);
        Assert.Equal(Settings.Instance.getSubscribe, gate.button.GetComponentInChildren<Text>().text);
        Assert.Equal("Bazik", SceneManager.GetActiveScene().name);

        // the dialog's button asks again, and the answer is the same
        gate.errorDialog.SetActive(false);
        // The dialog was hidden first, so finding it active again after three frames shows that
        // OpenUrl asked again and got the same unpaid answer.
        gate.OpenUrl(null);
        Host.Frame(3);
        Assert.True(gate.errorDialog.activeSelf);
        Assert.Equal("Bazik", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PaidLoadsTheGameScene()
    {
        LoadGate();
        // The paid answer is given before any time passes, so the gate's first check already sees
        // it.
        ServiceBillingBazik.AnswerPaidForTest("{\"productId\":\"033P183899\",\"purchaseTime\":\"1\"}");
        Host.RunSeconds(3);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("GameLoaded"));
    }

    [Theory]
    [InlineData("")]
    [InlineData("{not json")]
    [InlineData("{\"errorCode\":\"x\"}")]
    public void BadPurchaseResultShowsInvalidResult(string result)
    {
        LoadGate();
        Host.Frame();
        // An empty string, malformed JSON and a result carrying an errorCode are all expected to
        // give the same message and to leave the button hidden.
        gate.GetComponent<BazikStoreHandler>().getPurchaseResult(result);
        Assert.Equal(Settings.Instance.Messages[6], gate.txtErrorDialog.text);
        Assert.False(gate.button.gameObject.activeSelf);
    }

    [Fact]
    public void BadInitResultShowsInitFailed()
    {
        LoadGate();
        Host.Frame();
        // An empty init result and one with errorCode 2 give different messages, and only the
        // second relabels the button.
        gate.GetComponent<BazikStoreHandler>().onServiceInitialized("");
        Assert.Equal(Settings.Instance.Messages[0], gate.txtErrorDialog.text);
        gate.GetComponent<BazikStoreHandler>().onServiceInitialized("{\"errorCode\":\"2\",\"data\":\"no app\"}");
        Assert.Equal(Settings.Instance.Messages[2], gate.txtErrorDialog.text);
        Assert.Equal(Settings.Instance.download, gate.button.GetComponentInChildren<Text>().text);
    }
}
