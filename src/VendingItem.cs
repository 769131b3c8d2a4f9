using UnityEngine;

/// <summary>
/// A soda: on display in its row, or bought and lying in the tray, from where it can be reviewed.
/// </summary>
public class VendingItem : MonoBehaviour
{
    public bool Bought;
    public bool GoToItemReview;
    private GameManager GM;

    private void Awake()
    {
        GM = FindObjectOfType<GameManager>();
    }

    public void ReviewItem()
    {
        transform.position = GM.ItemReviewPos.position;
        GoToItemReview = true;
        GetComponent<ObjectRotater>().enabled = true;
        GM.UI_RotatingBG.SetActive(true);
        GM.tutorialint = 2;
        GM.NextTutorial();
    }

    public void RemoveItem()
    {
        Bought = false;
        GoToItemReview = false;
        GM.UI_RotatingBG.SetActive(false);
        Destroy(gameObject);
    }
}
