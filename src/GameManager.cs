/*
 * Runs a vending-machine game. Start and the menu handlers switch UI panels and the PauseGame
 * flag. While play is unpaused, Update turns clicks into coin spawns, item reviews, cash clearing
 * and row purchases. Money is held in cents in MoneyInVendingMachine, goes through AddMoney, which
 * also redraws its display, and is formatted by CentsToString. Start, replay, game over and level
 * finished run as coroutines: each pauses, waits until ScreenFader covers the screen, swaps
 * panels, then fades back out. ShowLevel marks random rows with arrows for the current level, and
 * ViewTarget, set by the Goto methods, is where the camera eases to each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// When true, ShowLevel marks no rows, NextLevel keeps CurrentLevel, StartgameIE forces level 0
    /// and always shows the tutorial, and the finish screen offers Continue.
    /// </summary>
    public bool EndlessMode;
    public Socials S;
    #region VARIABLES
    [Header("----UI----")]
    public GameObject UI_LevelFinished;
    public GameObject UI_LevelFailed;
    public GameObject UI_PauseMenu;
    public GameObject UI_MainMenu;
    public GameObject UI_InGame;
    public GameObject UI_Tutorial;
    public GameObject UI_RotatingBG;
    public GameObject UI_LevelSelection;
    public GameObject UI_SkinsMenu;
    public GameObject UI_Tut_1;
    public GameObject UI_Tut_2;
    public GameObject UI_Tut_3;
    public GameObject NewSkinsTextObject;
    [Header("----PARTICLE SYSTEMS----")]
    public ParticleSystem CoinRemover;
    public ParticleSystem MachineSmoke;
    public ParticleSystem MachineSmoke2;
    public ParticleSystem MachineExplosion;
    [Header("----TRANSFORMS----")]
    public Transform ItemReviewPos;
    public Transform CoinSpawnPos;
    public Transform View_ItemDrop;
    public Transform View_Cash;
    public Transform View_Buttons;
    public Transform MainCam;
    public Transform ViewTarget;
    [Header("----OBJECTS----")]
    public GameObject CoinHolder;
    public GameObject InstantCashGO;
    [Header("----TEXT----")]
    public Text BottomButtonText;
    [Header("----VARIABLES----")]
    public bool PauseGame;
    public int ItemsBought;
    /// <summary>
    /// Balance in cents, so 150 is shown as $:01,50.
    /// </summary>
    public int MoneyInVendingMachine;
    /// <summary>
    /// Stage number that NextTutorial compares against the visible tutorial panel; StartgameIE
    /// resets it to 0.
    /// </summary>
    public int tutorialint;
    /// <summary>
    /// Zero-based index into Levels; level button N sets it to N-1.
    /// </summary>
    public int CurrentLevel;
    public int SelectedMaterial;
    /// <summary>
    /// For each level, how many rows ShowLevel marks; each entry must not exceed
    /// VendingRows.Length, because rows are drawn without repetition.
    /// </summary>
    public int[] Levels;
    [Header("----SPECIAL----")]
    public MeshRenderer VendingMachineRenderer;
    public TextMesh MoneyInVendingMachineTxt;
    public Text NextContinueLevelButton;
    public GameObject[] Pool_Coins_1d;
    public GameObject[] Pool_Coins_10c;
    public GameObject[] Pool_Coins_50c;
    /// <summary>
    /// Indices 0 to 9 match the colliders named Row_1 to Row_10 in Update.
    /// </summary>
    public VendingRow[] VendingRows;
    public Material[] VendingMachineMaterials;
    public LayerMask RowMask;
    public LayerMask ItemMask;
    public SoundManager SM;
    /// <summary>
    /// Bought item currently under review; it is removed when another bought item is clicked.
    /// </summary>
    private VendingItem LastReviewedItem;
    private float GameTimer;
    private float TutorialTimer;
    /// <summary>
    /// Objects that Removeitems destroys and then clears; null entries are skipped.
    /// </summary>
    public List<GameObject> DroppedItems = new List<GameObject>();
    #region POOLING SYSTEM
    private int CoinInPool;
    /// <summary>
    /// Cap that SpawnCan checks against ActiveCans before taking a can from a pool.
    /// </summary>
    private int MaxActiveCans = 10;
    private int CanInPool;
    private int ActiveCans;
    /// <summary>
    /// Price of the last row ShowLevel marked; the first tutorial step waits until this much money
    /// is inserted.
    /// </summary>
    private int TutorialObjectprice;
    #endregion
    #endregion
    #region BUILT-IN METHODS
    /// <summary>
    /// Opens paused on the main menu with the camera aimed at the button panel. Skin 0 is flagged
    /// unlocked before the saved skin is read, so the default of 0 from an empty PlayerPrefs
    /// resolves to an unlocked material.
    /// </summary>
    private void Start()
    {
        ViewTarget = View_Buttons;
        CoinHolder.SetActive(false);
        InstantCashGO.SetActive(false);
        CloseAllMenus_UI();
        UI_MainMenu.SetActive(true);
        PauseGame = true;

        PlayerPrefs.SetInt("VendingMachineSkin_0_Unlocked", 1);

        SelectedMaterial = PlayerPrefs.GetInt("SelectedMaterial");
        Debug.Log("SelectedMaterial: " + SelectedMaterial);
        SelectOrUnlockVendingMachineSkin(SelectedMaterial);
        MoneyInVendingMachineTxt.text = CentsToString(MoneyInVendingMachine);
        // Every row is stocked here; ShowLevel marks rows and resets money but does not restock
        // them.
        FillAllRows();
    }

    private void Update()
    {
        // Escape toggles pause only during play and is ignored while the finished, failed,
        // level-selection, main or skins panel is showing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!UI_LevelFinished.activeSelf && !UI_LevelFailed.activeSelf && !UI_LevelSelection.activeSelf && !UI_MainMenu.active && !UI_SkinsMenu.activeSelf)
            {
                SM.ClickSound();
                PauseTheGame();
            }
        }
        if (PauseGame == true) return;

        // Keys 1, 2 and 3 select the 1d, 10c and 50c coin pools, the same indices the coin
        // colliders use below.
        if (Input.GetKeyDown(KeyCode.Alpha1)) SpawnCoin(1);
        if (Input.GetKeyDown(KeyCode.Alpha2)) SpawnCoin(2);
        if (Input.GetKeyDown(KeyCode.Alpha3)) SpawnCoin(3);

        if (Input.GetMouseButtonDown(0))
        {
            // Items and buttons are tested first on ItemMask, and any match sets this flag so the
            // same click cannot also buy from a row behind them.
            bool HitItemOrButton = false;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 500, ItemMask))
            {
                if (hit.transform.CompareTag("Item"))
                {
                    HitItemOrButton = true;
                    // Both checks can apply to the same item. An item flagged GoToItemReview moves
                    // the camera to the buttons and is removed. A bought item replaces the one
                    // previously under review.
                    if (hit.transform.GetComponent<VendingItem>().GoToItemReview)
                    {
                        GotoViewButtons();
                        hit.transform.GetComponent<VendingItem>().RemoveItem();
                    }
                    if (hit.transform.GetComponent<VendingItem>().Bought)
                    {
                        if (LastReviewedItem != null)
                        {
                            LastReviewedItem.RemoveItem();
                        }
                        hit.transform.GetComponent<VendingItem>().ReviewItem();
                        LastReviewedItem = hit.transform.GetComponent<VendingItem>();
                    }
                }
                if (hit.transform.CompareTag("ClearCash"))
                {
                    SM.ClearCashSound();
                    hit.transform.GetComponent<ClearCash>().Pressed();
                    // Adding the negative of the balance brings it to zero and refreshes the
                    // display in one call.
                    AddMoney(-MoneyInVendingMachine);
                    HitItemOrButton = true;
                }
                if (hit.transform.CompareTag("NumberButton"))
                {
                    SM.ClickSound();
                    // Number buttons get the same Pressed handling as the clear button, but no
                    // money change happens here.
                    hit.transform.GetComponent<ClearCash>().Pressed();
                    HitItemOrButton = true;
                }
                if (hit.transform.CompareTag("Coin_1d"))
                {
                    SM.ClickSound();
                    SpawnCoin(1);
                    HitItemOrButton = true;
                }
                if (hit.transform.CompareTag("Coin_50c"))
                {
                    SM.ClickSound();
                    SpawnCoin(3);
                    HitItemOrButton = true;
                }
                if (hit.transform.CompareTag("Coin_10c"))
                {
                    SM.ClickSound();
                    SpawnCoin(2);
                    HitItemOrButton = true;
                }
            }
            // Returning here also skips the camera easing and timers below for this frame.
            if (HitItemOrButton == true)
            {
                return;
            }
            // Row colliders are matched by name, so a hit on any other name in RowMask buys
            // nothing.
            if (Physics.Raycast(ray, out hit, 500, RowMask))
            {
                if (hit.transform.name == "Row_1") VendingRows[0].BuyItem();
                if (hit.transform.name == "Row_2") VendingRows[1].BuyItem();
                if (hit.transform.name == "Row_3") VendingRows[2].BuyItem();
                if (hit.transform.name == "Row_4") VendingRows[3].BuyItem();
                if (hit.transform.name == "Row_5") VendingRows[4].BuyItem();
                if (hit.transform.name == "Row_6") VendingRows[5].BuyItem();
                if (hit.transform.name == "Row_7") VendingRows[6].BuyItem();
                if (hit.transform.name == "Row_8") VendingRows[7].BuyItem();
                if (hit.transform.name == "Row_9") VendingRows[8].BuyItem();
                if (hit.transform.name == "Row_10") VendingRows[9].BuyItem();
            }
        }
        

        // Lerping by Time.deltaTime*2 closes a share of the remaining gap each frame, so the
        // camera slows as it nears ViewTarget; at 60 fps each step covers about 3% of the
        // distance.
        MainCam.position = Vector3.Lerp(MainCam.position, ViewTarget.position, Time.deltaTime * 2);
        GameTimer += Time.deltaTime;
        TutorialTimer += Time.deltaTime;
        // StartgameIE primes the timer at 1, so the tutorial panel hides after about 11 seconds of
        // unpaused play, and the timer restarts at 0.
        if (TutorialTimer >= 1f && TutorialTimer > 12)
        {
            TutorialTimer = 0;
            UI_Tutorial.SetActive(false);
        }
    }

    /// <summary>
    /// Advances the three-panel tutorial by one step, and only when the visible panel matches
    /// tutorialint. Stage 0 also waits until MoneyInVendingMachine reaches TutorialObjectprice,
    /// then shows panel 2 and moves the camera to the buttons. Stage 2 closes the whole tutorial,
    /// and a call matching no branch does nothing.
    /// </summary>
    public void NextTutorial()
    {
        if (UI_Tut_1.activeSelf && tutorialint == 0)
        {
            if (MoneyInVendingMachine >= TutorialObjectprice)
            {
                UI_Tut_1.SetActive(false);
                UI_Tut_2.SetActive(true);
                GotoViewButtons();
            }
        }
        else if (UI_Tut_2.activeSelf && tutorialint == 1)
        {
            UI_Tut_2.SetActive(false);
            UI_Tut_3.SetActive(true);
        }
        else if (UI_Tut_3.activeSelf && tutorialint == 2)
        {
            UI_Tut_3.SetActive(false);
            UI_Tutorial.SetActive(false);
        }
    }

    #endregion 
    #region CUSTOM METHODS
    /// <summary>
    /// Hides every menu panel so callers can then enable just the one they need; UI_Tutorial and
    /// UI_RotatingBG are left as they are.
    /// </summary>
    private void CloseAllMenus_UI()
    {
        UI_LevelFinished.SetActive(false);
        UI_LevelFailed.SetActive(false);
        UI_PauseMenu.SetActive(false);
        UI_MainMenu.SetActive(false);
        UI_InGame.SetActive(false);
        UI_LevelSelection.SetActive(false);
        UI_SkinsMenu.SetActive(false);
    }

    public void ResetlevelArrows()
    {
        for (int i = 0; i < VendingRows.Length; i++)
        {
            VendingRows[i].Arrow.SetActive(false);
        }
    }

    /// <summary>
    /// Zeroes the balance, then, in level mode, marks Levels[CurrentLevel] distinct rows. Picking
    /// from a shrinking copy of the row list avoids repeats: with 10 rows and a count of 3, indices
    /// are drawn from 0–9, then 0–8, then 0–7. Endless mode returns after the reset with every
    /// arrow off.
    /// </summary>
    public void ShowLevel()
    {
        ResetlevelArrows();
        MoneyInVendingMachine = 0;
        // AddMoney(0) only redraws the display for the zeroed balance.
        AddMoney(0);
        if (EndlessMode == true)
        {
            return;
        }
        int ItemsToShow = Levels[CurrentLevel];
        List<VendingRow> Rows = VendingRows.ToList();
        List<VendingRow> RowsToShow = new List<VendingRow>();
        // Clears the level flag on every row so rows picked for an earlier level stop counting.
        for (int j = 0; j < VendingRows.Length; j++)
        {
            VendingRows[j].IsLevelItem = false;
        }
        for (int i = 0; i < ItemsToShow; i++)
        {
            int TheOne = Random.Range(0, Rows.Count);
            RowsToShow.Add(Rows[TheOne]);
            Rows.RemoveAt(TheOne);
        }
        for (int i = 0; i < RowsToShow.Count; i++)
        {
            RowsToShow[i].Arrow.SetActive(true);
            RowsToShow[i].IsLevelItem = true;
            // Overwritten on each pass, so the tutorial price ends as the last picked row's price.
            TutorialObjectprice = RowsToShow[i].Price;
        }
    }

    private void ResetGameObjects()
    {
        ItemsBought = 0;
    }

    public void FillAllRows()
    {
        for (int i = 0; i < VendingRows.Length; i++)
        {
            VendingRows[i].PlaceItems();
        }
    }
    
    /// <summary>
    /// Resumes play at the next level index, clamped to the last entry: with 5 levels, index 4
    /// stays 4. Endless mode keeps the index, and unlike StartgameIE, no fade or tutorial is shown.
    /// </summary>
    public void NextLevel()
    {
        PauseGame = false;
        ResetGameObjects();
        CloseAllMenus_UI();
        UI_InGame.SetActive(true);
        if (EndlessMode == false)
        {
            CurrentLevel++;
            if (CurrentLevel >= Levels.Length)
            {
                CurrentLevel = Levels.Length-1;
            }
        }
        ShowLevel();
        if (AdsHandler.Instance != null) AdsHandler.Instance.ShowBanner();
    }

    /// <summary>
    /// Activates the first inactive coin in the pool chosen by index (1 = 1d, 2 = 10c, 3 = 50c) and
    /// places it at CoinSpawnPos. If every coin in that pool is active, or the index is outside 1
    /// to 3, no coin appears.
    /// </summary>
    private void SpawnCoin(int index)
    {
        if (index == 1)
        {
            for (int i = 0; i < Pool_Coins_1d.Length; i++)
            {
                if (Pool_Coins_1d[i].activeSelf == false)
                {
                    Pool_Coins_1d[i].SetActive(true);
                    Pool_Coins_1d[i].transform.position = CoinSpawnPos.position;
                    break;
                }
            }
        }
        if (index == 2)
        {
            for (int i = 0; i < Pool_Coins_10c.Length; i++)
            {
                if (Pool_Coins_10c[i].activeSelf == false)
                {
                    Pool_Coins_10c[i].SetActive(true);
                    Pool_Coins_10c[i].transform.position = CoinSpawnPos.position;
                    break;
                }
            }
        }
        if (index == 3)
        {
            for (int i = 0; i < Pool_Coins_50c.Length; i++)
            {
                if (Pool_Coins_50c[i].activeSelf == false)
                {
                    Pool_Coins_50c[i].SetActive(true);
                    Pool_Coins_50c[i].transform.position = CoinSpawnPos.position;
                    break;
                }
            }
            
        }
    }

    /// <summary>
    /// Activates one inactive can from the pool for ID unless ActiveCans has reached MaxActiveCans
    /// or the pool has none free; ActiveCans grows only when a can is actually activated.
    /// </summary>
    private void SpawnCan(Vector3 Pos, Vector3 Rot, int ID = 0)
    {
        if (ActiveCans >= MaxActiveCans) return;
        if (CheckPoolHasInactiveItem(ID) == false) return;

        #region POOLING
        ActiveCans++;
        for (int i = 0; i < GetCanPool(ID).Length; i++)
        {
            if (GetCanPool(ID)[i].activeSelf == false)
            {
                GetCanPool(ID)[i].SetActive(true);
                break;
            }
        }
        #endregion
    }

    /// <summary>
    /// Finds the pool through reflection as the public field named "Pool_Can_" followed by ID, so
    /// pools are chosen by field name.
    /// </summary>
    private GameObject[] GetCanPool(int ID = 0)
    {
        return (GameObject[])this.GetType().GetField("Pool_Can_" + ID).GetValue(this);
    }

    /// <summary>
    /// Returns true as soon as one pool entry is inactive; an empty pool gives false.
    /// </summary>
    private bool CheckPoolHasInactiveItem(int ID = 0)
    {
        bool CanBeSpawned = false;
        for (int i = 0; i < GetCanPool(ID).Length; i++)
        {

            if (GetCanPool(ID)[i].activeSelf == false)
            {
                CanBeSpawned = true;
                break;
            }
        }
        return CanBeSpawned;
    }

    /// <summary>
    /// Goes back to the paused main menu, hides the banner and destroys dropped items; the camera
    /// target becomes the cash view.
    /// </summary>
    public void BackToMainMenu()
    {
        GotoViewCash();
        PauseGame = true;
        CloseAllMenus_UI();
        UI_MainMenu.SetActive(true);
        ResetGameObjects();
        if (AdsHandler.Instance != null) AdsHandler.Instance.HideBanner();
        Removeitems();
    }

    /// <summary>
    /// Toggles pause, but is ignored while the failed or finished panel shows. Pausing shows the
    /// pause menu and hides the banner; resuming shows the in-game panel and the banner.
    /// </summary>
    public void PauseTheGame()
    {
        if (UI_LevelFailed.activeSelf || UI_LevelFinished.activeSelf) return;
        PauseGame = !PauseGame;
        CloseAllMenus_UI();
        if (PauseGame == true) 
        { 
            UI_PauseMenu.SetActive(true);
            if (AdsHandler.Instance != null) AdsHandler.Instance.HideBanner();
        }
        if (PauseGame == false) 
        { 
            UI_InGame.SetActive(true);
            if (AdsHandler.Instance != null) AdsHandler.Instance.ShowBanner();
        }
    }

    public void ShowLevelSelection()
    {
        CloseAllMenus_UI();
        UI_LevelSelection.SetActive(true);
    }

    public void ShowSkinsMenu()
    {
        if (AdsHandler.Instance != null) AdsHandler.Instance.HideBanner();
        PauseGame = true;
        CloseAllMenus_UI();
        UI_SkinsMenu.SetActive(true);
    }

    /// <summary>
    /// Always unpauses into the in-game panel and brings the banner back.
    /// </summary>
    public void CloseSkinsMenu()
    {
        PauseGame = false;
        CloseAllMenus_UI();
        UI_InGame.SetActive(true);
        if (AdsHandler.Instance != null) AdsHandler.Instance.ShowBanner();
    }

    /// <summary>
    /// Level buttons set CurrentLevel before calling this.
    /// </summary>
    public void StartGame(bool EndlessModeSelected = false)
    {
        StartCoroutine(StartgameIE(EndlessModeSelected));
    }
    /// <summary>
    /// Changes nothing until the fader fully covers the screen, so the panel switch and camera
    /// retarget stay hidden. The tutorial shows for level indices 0 to 2 and always in endless
    /// mode, with its timer primed at 1.
    /// </summary>
    public IEnumerator StartgameIE(bool EndlessModeSelected = false)
    {
        EndlessMode = EndlessModeSelected;
        PauseGame = true;
        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();
        while (Sf.FadingInDone == false)
        {
            yield return null;
        }
        if (AdsHandler.Instance != null) AdsHandler.Instance.ShowBanner();
        if (EndlessMode == true)
        {
            CurrentLevel = 0;
        }
        if (CurrentLevel <= 2 || EndlessMode == true)
        {
            UI_Tutorial.SetActive(true);
            TutorialTimer = 1;
            tutorialint = 0;
            UI_Tut_1.SetActive(true);
            UI_Tut_2.SetActive(false);
            UI_Tut_3.SetActive(false);
        }
        ShowLevel();
        CloseAllMenus_UI();
        UI_InGame.SetActive(true);
        PauseGame = false;
        GotoViewCash();
        Sf.StartFadeOut();
    }

    public void ReplayLevel()
    {
        StartCoroutine(ReplayIE());
    }
    /// <summary>
    /// Uses the same fade pattern as StartgameIE, then requests an interstitial and waits 0.1 s
    /// before resuming. It resets ItemsBought and reopens the in-game panel without calling
    /// ShowLevel, so the marked rows and balance carry over.
    /// </summary>
    public IEnumerator ReplayIE()
    {
        PauseGame = true;
        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();
        while (Sf.FadingInDone == false)
        {
            yield return null;
        }
        if (AdsHandler.Instance != null) AdsHandler.Instance.ShowBanner();
        Sf.ShowAdvertisement();
        yield return new WaitForSeconds(0.1f);
        PauseGame = false;
        ResetGameObjects();
        CloseAllMenus_UI();
        UI_InGame.SetActive(true);
        if (GoogleAnalyticsV4.instance != null) GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Level", "Replay game ", 1);
        Sf.StartFadeOut();
    }

    /// <summary>
    /// Runs only when started with StartCoroutine. After the fade and an interstitial request it
    /// shows the failed panel and leaves PauseGame true, so only a menu action resumes play.
    /// </summary>
    public IEnumerator GameOver()
    {
        SM.GameOverSound();
        PauseGame = true;
        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();
        while (Sf.FadingInDone == false)
        {
            yield return null;
        }
        if (AdsHandler.Instance != null) AdsHandler.Instance.HideBanner();
        Sf.ShowAdvertisement();
        yield return new WaitForSeconds(0.1f);
        CloseAllMenus_UI();
        UI_LevelFailed.SetActive(true);
        if (GoogleAnalyticsV4.instance != null) GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Level", "GameOver", 1);
        Sf.StartFadeOut();
    }

    /// <summary>
    /// Also runs only as a coroutine. In level mode, Game_LevelsUnlocked is only ever raised. After
    /// the fade, level index 3 starts the vg_interstitial banner load in place of the usual
    /// interstitial and rate-me count.
    /// </summary>
    public IEnumerator LevelFinished()
    {
        SM.FinishSound();
        PauseGame = true;
        if (EndlessMode)
        {
            if (GoogleAnalyticsV4.instance != null) GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Level", "Finished_EndlessMode", 1);
        }
        else
        {
            if (GoogleAnalyticsV4.instance != null) GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Level", "Finished: " + CurrentLevel, 1);
            // Level buttons count from 1, so finishing index CurrentLevel unlocks button CurrentLevel + 2.
            if (PlayerPrefs.GetInt("Game_LevelsUnlocked") < CurrentLevel + 2) PlayerPrefs.SetInt("Game_LevelsUnlocked", CurrentLevel + 2);
        }
        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();
        while (Sf.FadingInDone == false)
        {
            yield return null;
        }
        if (AdsHandler.Instance != null) AdsHandler.Instance.HideBanner();
        if (CurrentLevel == 3)
        {
            FindObjectOfType<vg_interstitial>().StartCoroutine(FindObjectOfType<vg_interstitial>().loadbanner(0));
        }
        else if (CurrentLevel != 3)
        {
            Sf.ShowAdvertisement(); 
            // Counts finishes outside index 3. Every third one resets the counter and opens the
            // rate prompt: 0, 1, 2, then 3 triggers and goes back to 0.
            PlayerPrefs.SetInt("ShowRateMe", PlayerPrefs.GetInt("ShowRateMe") + 1);
            if (PlayerPrefs.GetInt("ShowRateMe") >= 3)
            {
                PlayerPrefs.SetInt("ShowRateMe", 0);
                S.RateGame();
            }
        }
        yield return new WaitForSeconds(0.1f);
        CloseAllMenus_UI();
        UI_LevelFinished.SetActive(true);
        if (EndlessMode == true)
        {
            NextContinueLevelButton.text = "Continue";
        }
        else
        {
            NextContinueLevelButton.text = "Next Level";
        }
        Sf.StartFadeOut();
    }

    /// <summary>
    /// Adds a signed number of cents and redraws the balance. Above 9999 the display is pinned to a
    /// fixed string while the stored value keeps growing: 9990 + 100 stores 10090 but shows the
    /// fixed text.
    /// </summary>
    public void AddMoney(int Cents)
    {
        MoneyInVendingMachine += Cents;
        MoneyInVendingMachineTxt.text = CentsToString(MoneyInVendingMachine);
        if (MoneyInVendingMachine > 9999)
        {
            MoneyInVendingMachineTxt.text = "$: 99,99";
        }
    }

    /// <summary>
    /// Stores reward kind 2 in RewardVideoReward before requesting the video; the skin unlock uses
    /// 1 under the same key.
    /// </summary>
    public void InstantCash()
    {
        PlayerPrefs.SetInt("RewardVideoReward", 2);
        VideoAdHandler.instance.ShowAdvertisement();
        if (GoogleAnalyticsV4.instance != null) GoogleAnalyticsV4.instance.LogEvent("Ads", "Reward video", "Called: Instant cash", 1);
    }

    /// <summary>
    /// If the skin's unlock flag is 1, selects it, saves the choice and puts its material in slot
    /// 0; otherwise requests a reward video with reward kind 1. SelectedMaterial takes the ID
    /// either way, but only an unlocked skin is saved. The new-skins notice is hidden once every
    /// skin index has a nonzero flag.
    /// </summary>
    public void SelectOrUnlockVendingMachineSkin(int ID)
    {
        SelectedMaterial = ID;
        if (PlayerPrefs.GetInt("VendingMachineSkin_" + ID + "_Unlocked") == 1)
        {
            Debug.Log("Selected skin: " + ID);
            PlayerPrefs.SetInt("SelectedMaterial", SelectedMaterial);
            // Renderer.materials returns a copy of the array, so the slot is set in the copy and
            // assigned back.
            Material[] materials = VendingMachineRenderer.materials;
            materials[0] = VendingMachineMaterials[SelectedMaterial];
            VendingMachineRenderer.materials = materials;
        }
        else
        {
            PlayerPrefs.SetInt("RewardVideoReward", 1);
            VideoAdHandler.instance.ShowAdvertisement();
            if (GoogleAnalyticsV4.instance != null) GoogleAnalyticsV4.instance.LogEvent("Ads", "Reward video", "Called: Skin", 1);
        }
        bool allUnlocked = true;
        for (int i = 0; i < VendingMachineMaterials.Length; i++)
        {
            if (PlayerPrefs.GetInt("VendingMachineSkin_" + i + "_Unlocked") == 0) allUnlocked = false;
        }
        // Deactivate new skins notify
        if (allUnlocked) NewSkinsTextObject.SetActive(false);
    }

    /// <summary>
    /// Stops the item-drop effects and destroys every dropped item still alive; destroyed entries
    /// compare equal to null and are skipped.
    /// </summary>
    private void Removeitems()
    {
        UI_RotatingBG.SetActive(false);
        MachineSmoke.Stop();
        MachineSmoke2.Stop();
        for (int i = 0; i < DroppedItems.Count; i++)
        {
            if (DroppedItems[i] != null)
            {
                Destroy(DroppedItems[i]);
            }
        }
        DroppedItems.Clear();

    }

    public void ClearItems()
    {
        Removeitems();
        // When paused, PauseTheGame toggles back into play.
        if (PauseGame == true) PauseTheGame();
    }

    /// <summary>
    /// Splits cents into whole units by repeated subtraction and pads both parts to two digits:
    /// 1234 gives "$:12,34" and 505 gives "$:05,05". Zero or a negative value gives "$:00,00"
    /// because the loop does not run and both parts take the zero branch; 12345 gives "$:123,45".
    /// </summary>
    public string CentsToString(int Cents)
    {
        int Euros = 0;
        while (Cents >= 100)
        {
            Cents -= 100;
            Euros += 1;
        }
        string EurosToText = Euros.ToString();
        string CentsToText = Cents.ToString();
        if (Euros < 10) EurosToText = "0" + Euros.ToString();
        if (Euros <= 0) EurosToText = "00";
        if (Cents < 10) CentsToText = "0" + Cents.ToString();
        if (Cents <= 0) CentsToText = "00";
        return "$:" + EurosToText + "," + CentsToText;
    }

    /// <summary>
    /// Each Goto view method sets the camera target, the bottom label and whether the coin holder
    /// and instant-cash object are shown.
    /// </summary>
    public void GotoViewItemDrop()
    {
        ViewTarget = View_ItemDrop;
        BottomButtonText.text = "Tap to buy soda!";
        CoinHolder.SetActive(false);
        InstantCashGO.SetActive(false);
    }

    public void GotoViewCash()
    {
        ViewTarget = View_Cash;
        BottomButtonText.text = "Tap to buy soda!";
        CoinHolder.SetActive(true);
        InstantCashGO.SetActive(true);
    }
    
    public void GotoViewButtons()
    {
        ViewTarget = View_Buttons;
        BottomButtonText.text = "Tap to add money!";
        CoinHolder.SetActive(false);
        InstantCashGO.SetActive(false);
    }

    /// <summary>
    /// Treats the label text as the current view, so these strings must match the ones the Goto
    /// methods set. From the cash or item-drop view it goes to the buttons; from the buttons, to
    /// the cash view.
    /// </summary>
    public void BottomButtonPressed()
    {
        Debug.Log(BottomButtonText.text);
        if (BottomButtonText.text == "Tap to add money!")
        {
            GotoViewCash();
        }
        else if (BottomButtonText.text == "Tap to buy soda!")
        {
            GotoViewButtons();
        }
    }

    #endregion
}
