/*
 * Shows the daily reward button either as claimable or as a countdown, based on
 * DailyRewardManager.Ready. It refreshes on start, whenever a claim is raised, and when the
 * countdown it polls each frame passes zero. At that point it reruns the manager's Awake to
 * recompute readiness.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardButton : MonoBehaviour
{
    [SerializeField] private DailyRewardManager m_DailyRewardManager;
    [SerializeField] private DailyRewardMenu m_DailyRewardMenu;
    [SerializeField] private Text m_TimeText;
    [SerializeField] private GameObject m_ReadyRoot;
    private bool m_ShouldUpdateTime;

    private void Start()
    {
        // Before the tutorial is passed, the button is hidden and never subscribes.
        if (!SaveData.LeagueTutorialPassed)
        {
            gameObject.SetActive(false);
            return;
        }

        OnDailyRewardUpdated();
        m_DailyRewardManager.OnDailyRewardClaimed += OnDailyRewardUpdated;
    }

    private void OnDestroy()
    {
        // Unity's equality check also treats an already destroyed manager as null.
        if (m_DailyRewardManager != null)
        {
            m_DailyRewardManager.OnDailyRewardClaimed -= OnDailyRewardUpdated;
        }
    }

    private void Update()
    {
        if (m_ShouldUpdateTime)
        {
            var remainingTime = m_DailyRewardManager.RemainingTimeToReady;
            // Shows hours:minutes while at least one hour remains, otherwise minutes:seconds. For
            // example, 2 h 5 m shows 2:05.
            if (remainingTime.Hours > 0)
            {
                m_TimeText.text = string.Format("{0}:{1}", remainingTime.Hours, remainingTime.Minutes.ToString("00"));
            }
            else
            {
                m_TimeText.text = string.Format("{0}:{1}", remainingTime.Minutes, remainingTime.Seconds.ToString("00"));
            }

            if (remainingTime.TotalMilliseconds < 0)
            {
                // Recompute readiness once the day has elapsed.
                m_DailyRewardManager.Awake();
                OnDailyRewardUpdated();
            }
        }
    }

    public void OnButtonClicked()
    {
        if (m_DailyRewardManager.Ready)
        {
            m_DailyRewardMenu.Init(m_DailyRewardManager);
        }
    }

    private void OnDailyRewardUpdated()
    {
        if (m_DailyRewardManager.Ready)
        {
            SetState(true);
        }
        else
        {
            SetState(false);
        }
    }

    private void SetState(bool active)
    {
        // Ready hides the countdown and stops its updates, shows the ready root, and enables the
        // button.
        m_ShouldUpdateTime = !active;
        m_TimeText.enabled = !active;
        m_ReadyRoot.SetActive(active);
        GetComponent<Button>().interactable = active;
    }
}
