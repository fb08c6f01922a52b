/*
 * Scene changes go through a "Loading" scene: LoadScene stores the target in a static field, and
 * the Loading scene's Start clears all timers and loads that target asynchronously.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public static string SceneToLoad = "Game";
    public static void LoadScene(String name)
    {
        SceneToLoad = name;
        SceneManager.LoadScene("Loading");
    }

    void Start()
    {
        Timer.RemoveAll();
        AsyncOperation asyncLoadLevel =
         SceneManager.LoadSceneAsync(SceneToLoad, LoadSceneMode.Single);
        asyncLoadLevel.allowSceneActivation = true;
    }
}
