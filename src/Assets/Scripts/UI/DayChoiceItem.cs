/*
 * Shows one numbered day choice. Awake routes the sibling AnimatedButton's clicks here, and
 * OnClicked fires only after EnableButton; DisableButton blocks clicks and dims the item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AnimatedButton))]
public class DayChoiceItem : MonoBehaviour
{
    /// <summary>
    /// Starts with an empty handler, so raising it needs no null check.
    /// </summary>
    public event Action OnClicked = () => {};

    [SerializeField] private CanvasGroup m_CanvasGroup;
    [SerializeField] private Text m_DayText;
    [SerializeField] private float m_DisabledAlpha = 0.6f;

    private bool m_Interactable;

    private void Awake()
    {
        var animatedButton = GetComponent<AnimatedButton>();

        // Clearing first leaves this handler as the only listener.
        animatedButton.onClickEvents.RemoveAllListeners();
        animatedButton.onClickEvents.AddListener(OnAnimatedButtonClick);
    }

    public void Init(int dayIndex)
    {
        m_DayText.text = dayIndex.ToString();
    }

    public void EnableButton()
    {
        m_Interactable = GetComponent<AnimatedButton>().Interactable = true;
        m_CanvasGroup.alpha = 1;
    }

    public void DisableButton()
    {
        m_Interactable = GetComponent<AnimatedButton>().Interactable = false;
        m_CanvasGroup.alpha = m_DisabledAlpha;
    }

    private void OnAnimatedButtonClick()
    {
        if (m_Interactable)
        {
            OnClicked();
        }
    }
}
