// Stand-in for the CafeIntent plugin (Cafe Bazaar store intents): opens the store's page for the package through Application.OpenURL.
using UnityEngine;

public static class CafeIntent
{
    public static void Like(string package)
    {
        Application.OpenURL("bazaar://details?id=" + package);
    }

    public static void OpenAPP(string package)
    {
        Application.OpenURL("bazaar://details?id=" + package);
    }
}
