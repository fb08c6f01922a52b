// One card InGameNotification shows
using UnityEngine;

public class Notification
{
    public Sprite BackSprite;
    public Sprite MissionDoneSprite;
    public Sprite RewardSprite;
}
