/*
 * Turns mission events into notifications and shows them one at a time. Mission handlers queue
 * Notification values; Update dequeues one only when nothing is showing. show swaps the sprites,
 * triggers the animation and starts a four-second timer that clears the showing flag, which lets
 * the next item through.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InGameNotification : MonoBehaviour {
    public Sprite MissionDoneSprite;
    public Sprite RewardSprite;
    public Sprite NewGroupSprite;

    public Sprite[] MissionSprites;
    public Sprite[] RewardSprites;

    public Image MissionDoneImage;
    public Image RewardImage;

    /// <summary>
    /// Pending notifications, shown in the order they were added.
    /// </summary>
    Queue<Notification> queue = new Queue<Notification>();
    Animator animator;
    Image image;
    /// <summary>
    /// True from the start of a notification until its timer runs out; it blocks further dequeuing.
    /// </summary>
    bool showing;

    public void Add(Notification value) {
        queue.Enqueue(value);
    }

    void Start() {
        animator = GetComponent<Animator>();
        image = GetComponent<Image>();
        // The mission handlers are attached only when MissionManager raises OnInit.
        MissionManager.Instance.OnInit += () => {
            MissionManager.Instance.MissionDoneHandler += onMissionDone;
            MissionManager.Instance.MissionGroupChangeHandler += onMissionGroupChanged;
        };
    }

    void Update() {
        if (queue.Count > 0 && !showing) {
            show(queue.Dequeue());
        }
    }

    void show(Notification value) {
        showing = true;
        image.sprite = value.BackSprite;
        // A null sprite hides that image, so each notification shows only the parts it sets.
        if (value.MissionDoneSprite == null) {
            MissionDoneImage.enabled = false;
        }
        else {
            MissionDoneImage.enabled = true;
            MissionDoneImage.sprite = value.MissionDoneSprite;
        }

        if (value.RewardSprite == null) {
            RewardImage.enabled = false;
        }
        else {
            RewardImage.enabled = true;
            RewardImage.sprite = value.RewardSprite;
        }
        animator.SetTrigger("Play");
        // After four seconds the next queued notification can be shown.
        Timer.New(4, () => {
            showing = false;
        });
    }

    void onMissionDone(int idx) {
        IMission m = MissionManager.Instance.GetMission(idx);
        // The mission type's numeric value indexes MissionSprites, so the array must follow the
        // enum order.
        Sprite missionSprite = MissionSprites[(int)m.Type];

        Add(new Notification() {
            BackSprite = MissionDoneSprite,
            MissionDoneSprite = missionSprite,
            RewardSprite = null,
        });
    }

    /// <summary>
    /// A group change queues two notifications: first the reward earned for the old group, then the
    /// new-group banner.
    /// </summary>
    void onMissionGroupChanged(int newIdx, int oldIdx) {
        Add(new Notification() {
            BackSprite = RewardSprite,
            RewardSprite = RewardSprites[MissionManager.Instance.GetMissionGroup(oldIdx).RewardIndex],
            MissionDoneSprite = null,
        });
        Add(new Notification() {
            BackSprite = NewGroupSprite,
            RewardSprite = null,
            MissionDoneSprite = null,
        });
    }
}
