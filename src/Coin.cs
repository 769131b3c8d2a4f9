using System.Collections;
using UnityEngine;

/// <summary>
/// A pooled coin: once spawned it drops into the slot, adds its value and goes back to its pool.
/// </summary>
public class Coin : MonoBehaviour
{
    public int Cents;
    public float FallTime = 0.5f;
    private GameManager GM;

    private void Awake()
    {
        GM = FindObjectOfType<GameManager>();
    }

    private void OnEnable()
    {
        StartCoroutine(DropIntoSlot());
    }

    IEnumerator DropIntoSlot()
    {
        yield return new WaitForSeconds(FallTime);
        GM.AddMoney(Cents);
        GM.NextTutorial();
        // Inactive again, the coin can be spawned from the pool once more.
        gameObject.SetActive(false);
    }
}
