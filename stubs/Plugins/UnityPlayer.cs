// Stand-in for the Java class com.unity3d.player.UnityPlayer of Unity's Android player (currentActivity, UnitySendMessage).
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static object currentActivity = new object();

        public static void UnitySendMessage(string gameObject, string method, string message)
        {
            Host.Post(() => GameObject.Find(gameObject)?.SendMessage(method, message));
        }
    }
}
