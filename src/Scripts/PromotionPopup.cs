/*
 * Compares a previous and a next league division. OnEnable picks the promotion or demotion text,
 * fills both sprites and star rows from LeagueManager, plays the animator, and hides the popup
 * after a 5 second timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromotionPopup : MonoBehaviour
{

    public int PrevDivision;
    public int NextDivision;
    public GameObject PromoteText;
    public GameObject DemoteText;
    public Image PrevImage;
    public Image NextImage;
    public GameObject[] PrevStars;
    public GameObject[] NextStars;
    public Animator Animator;
    void OnEnable()
    {
        // Equal divisions count as not a promotion and show the demotion text.
        var promotion = PrevDivision < NextDivision;
        PromoteText.SetActive(promotion);
        DemoteText.SetActive(!promotion);
        SetPrevDivisionImage(PrevDivision);
        SetNextDivisionImage(NextDivision);
        Animator.SetTrigger("Play");
        Timer.New(5.0f, true, () => gameObject.SetActive(false));
    }

    public void SetPrevDivisionImage(int position)
    {
        // Divisions are 1-based here, so division 1 reads index 0 of LeagueManager's arrays.
        position--;
        PrevImage.sprite = LeagueManager.Instance.DivisionSprite[position];
        for (var i = 0; i < PrevStars.Length; i++)
        {
            // Only the star at index count minus one is active; a count of 2 shows PrevStars[1]
            // alone, and a count of 0 shows none.
            PrevStars[i].SetActive(LeagueManager.Instance.DivisionStarCount[position] - 1 == i);
        }
    }

    public void SetNextDivisionImage(int position)
    {
        position--;
        NextImage.sprite = LeagueManager.Instance.DivisionSprite[position];
        for (var i = 0; i < NextStars.Length; i++)
        {
            NextStars[i].SetActive(LeagueManager.Instance.DivisionStarCount[position] - 1 == i);
        }
    }
}
