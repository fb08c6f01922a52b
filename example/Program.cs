// The host's part: what Unity does when it starts the game. It loads the first scene, the Bazik
// subscription gate, runs the player loop until the gate has answered, and prints what its dialog shows.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static int Main()
    {
        Host.Reset(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RunDehghanRun"));
        BazikInAppController gate = null;
        Host.RegisterScene("Bazik", () => gate = BuildGate());
        SceneManager.LoadScene("Bazik");

        for (int i = 0; i < 1000 && !gate.errorDialog.activeSelf && SceneManager.GetActiveScene().name == "Bazik"; i++)
            Host.Frame();

        if (!gate.errorDialog.activeSelf)
        {
            Console.WriteLine("The gate did not answer.");
            return 1;
        }
        Console.WriteLine(gate.txtErrorDialog.text);
        if (gate.button.gameObject.activeSelf)
            Console.WriteLine("[" + gate.button.GetComponentInChildren<Text>().text + "]");
        return 0;
    }

    // the gate scene as the editor wires it
    public static BazikInAppController BuildGate()
    {
        var go = new GameObject("BazikStoreHandler");
        go.AddComponent<BazikStoreHandler>();
        var gate = go.AddComponent<BazikInAppController>();
        gate.errorDialog = new GameObject("ErrorDialog");
        gate.txtErrorDialog = new GameObject("Text").AddComponent<Text>();
        gate.txtErrorDialog.transform.SetParent(gate.errorDialog.transform);
        gate.button = new GameObject("Button").AddComponent<Button>();
        gate.button.transform.SetParent(gate.errorDialog.transform);
        new GameObject("Label").AddComponent<Text>().transform.SetParent(gate.button.transform);
        gate.button.gameObject.SetActive(false);
        gate.errorDialog.SetActive(false);
        return gate;
    }
}
