/*
 * Level-select button that reads its level number from its object name. It shows itself unlocked
 * when that number is within Game_LevelsUnlocked and, when pressed, starts GameManager at that
 * level.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game_LevelButton : MonoBehaviour
{
    private int Num;
    private GameManager GM;

    // Use this for initialization
    void Awake()
    {
        GM = FindObjectOfType<GameManager>();
        // With no saved value, the count starts at 1 so the first level is open.
        if (PlayerPrefs.GetInt("Game_LevelsUnlocked") == 0)
        {
            PlayerPrefs.SetInt("Game_LevelsUnlocked", 1);
        }
    }

    private void OnEnable()
    {
        // Splits on non-digits and keeps the last number, so "Level 12" gives 12.
        string[] integerArray = Regex.Split(transform.name, @"\D+");
        foreach (string value in integerArray)
        {
            if (value != "") int.TryParse(value, out Num);
        }
        if (Num <= PlayerPrefs.GetInt("Game_LevelsUnlocked"))
        {
            transform.Find("LevelLock").gameObject.SetActive(false);
        }
    }

    public void LevelButtonPressed()
    {
        if (Num <= PlayerPrefs.GetInt("Game_LevelsUnlocked"))
        {
            GM.CurrentLevel = Num-1;
            GM.StartGame();
            GM.SM.ClickSound();
        }
    }
}
