using UnityEngine;

/// <summary>
/// One row of the machine: shows copies of its item and sells one into the tray when tapped.
/// </summary>
public class VendingRow : MonoBehaviour
{
    public GameObject Arrow;
    public bool IsLevelItem;
    public int Price;
    public GameObject Item;
    public Transform Tray;
    public int ItemsShown = 4;
    public float ItemSpacing = 0.5f;
    private GameManager GM;

    private void Awake()
    {
        GM = FindObjectOfType<GameManager>();
    }

    public void PlaceItems()
    {
        // The copies start beside the row's centre, so they never cover the spot that buys.
        for (int i = 1; i <= ItemsShown; i++)
        {
            GameObject DisplayItem = Instantiate(Item, transform);
            DisplayItem.transform.localPosition = new Vector3(ItemSpacing * i, 0, -0.5f);
        }
    }

    public void BuyItem()
    {
        if (GM.MoneyInVendingMachine < Price) return;
        GM.AddMoney(-Price);
        GameObject BoughtItem = Instantiate(Item, Tray);
        BoughtItem.GetComponent<VendingItem>().Bought = true;
        GM.DroppedItems.Add(BoughtItem);
        GM.GotoViewItemDrop();
        GM.tutorialint = 1;
        GM.NextTutorial();
        if (GM.EndlessMode == true)
        {
            GM.StartCoroutine(GM.LevelFinished());
        }
        else if (IsLevelItem == true)
        {
            GM.ItemsBought++;
            if (GM.ItemsBought >= GM.Levels[GM.CurrentLevel]) GM.StartCoroutine(GM.LevelFinished());
        }
        else
        {
            GM.StartCoroutine(GM.GameOver());
        }
    }
}
