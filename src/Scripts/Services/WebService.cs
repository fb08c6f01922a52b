/*
 * Posts form data on one shared HttpClient and hands the result to callbacks from a Unity
 * coroutine. The first Send creates a GameObject kept across scene loads to host the coroutines.
 * Each coroutine polls the POST task, then the body read, once per frame. A success status passes
 * the body to onSuccess; otherwise onFail gets the status code and body, the innermost exception
 * message, or "timeout" for a canceled request. SetAuthorization sets the Bearer header of all
 * later requests.
 */
using System;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using UnityEngine;

public class WebService : MonoBehaviour
{
    private static WebService _runner;
    private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

    public static bool NetworkAvailable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static void SetAuthorization(string token)
    {
        _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
    }

    public static void Send(string url, RequestData data, Action<string> onSuccess, Action<string> onFail)
    {
        if (_runner == null)
        {
            var go = new GameObject("WebService");
            DontDestroyOnLoad(go);
            _runner = go.AddComponent<WebService>();
        }
        _runner.StartCoroutine(send(url, data, onSuccess, onFail));
    }

    private static IEnumerator send(string url, RequestData data, Action<string> onSuccess, Action<string> onFail)
    {
        var request = _client.PostAsync(url, data.ToContent());
        while (!request.IsCompleted)
            yield return null;
        if (request.IsFaulted || request.IsCanceled)
        {
            onFail?.Invoke(request.IsCanceled ? "timeout" : request.Exception.GetBaseException().Message);
            yield break;
        }
        var read = request.Result.Content.ReadAsStringAsync();
        while (!read.IsCompleted)
            yield return null;
        if (request.Result.IsSuccessStatusCode)
            onSuccess(read.Result);
        else
            onFail?.Invoke((int)request.Result.StatusCode + " " + read.Result);
    }
}
