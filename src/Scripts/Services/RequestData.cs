/*
 * Gathers form fields in the order added, repeated keys kept, and turns them into a URL-encoded
 * form body (FormUrlEncodedContent) for WebService.Send.
 */
using System.Collections.Generic;
using System.Net.Http;

public class RequestData
{
    private readonly List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();

    public void AddParameter(string key, string value)
    {
        _parameters.Add(new KeyValuePair<string, string>(key, value));
    }

    public void AddParameter(string key, int value)
    {
        AddParameter(key, value.ToString());
    }

    public HttpContent ToContent() => new FormUrlEncodedContent(_parameters);
}
