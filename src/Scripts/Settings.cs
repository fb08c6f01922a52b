/*
 * Provides the message texts and button labels, held in a single lazily loaded asset.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Settings")]
public class Settings : ScriptableObject
{
    public string[] Messages;
    public string download;
    public string getSubscribe;

    private static Settings instance;

    public static Settings Instance
    {
        get
        {
            // Loaded from the Resources asset "AppMessage" on first access and cached. Messages
            // needs indexes 0 to 12.
            if (instance == null)
            {
                instance = Resources.Load<Settings>("AppMessage");
            }

            return instance;
        }
    }
}
