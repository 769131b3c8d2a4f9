/*
 * Drives the game through xUnit facts that each play one job from start to finish, as a player
 * would. A scene is loaded through Play, simulated time moves forward with Host.Run or
 * Host.RunFrame, and input arrives as taps, key presses and button presses. The assertions then
 * read GameManager fields, PlayerPrefs and the text captured in Play.Log. The facts that load
 * through Play clear PlayerPrefs first, so none of them depends on what another one saved. The
 * last fact instead launches the test assembly twice as a separate dotnet process in one working
 * folder, so the first run's saved progress has to be read back by the second.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job, as the player plays it.</summary>
public class JobTests
{
    [Fact]
    public void SplashWaitsFadesAndLoadsTheGameAtTheMainMenu()
    {
        // Scene 0 is the splash. No GameManager exists at 2.9 seconds, but one exists a second
        // later, so the game scene arrives between 2.9 and 3.9 seconds.
        Play.Load(0);
        Host.Run(2.9f);
        Assert.Null(Object.FindObjectOfType<GameManager>());
        Host.Run(1);
        GameManager gm = Object.FindObjectOfType<GameManager>();
        Assert.True(gm.UI_MainMenu.activeSelf);
        Assert.Equal("$:00,00", gm.MoneyInVendingMachineTxt.text);
    }

    [Fact]
    public void GameStartsAtTheMenuWithTheSavedSkinAndFilledRows()
    {
        Play.Load(1);
        // These prefs are set after Load deleted all prefs and before the first Run, so the game's
        // start code sees skin 2 as unlocked and selected.
        PlayerPrefs.SetInt("VendingMachineSkin_2_Unlocked", 1);
        PlayerPrefs.SetInt("SelectedMaterial", 2);
        Host.Run(1);
        GameManager gm = Object.FindObjectOfType<GameManager>();
        Assert.True(gm.UI_MainMenu.activeSelf);
        Assert.Equal(gm.View_Buttons, gm.ViewTarget);
        Assert.False(gm.CoinHolder.activeSelf || gm.InstantCashGO.activeSelf);
        Assert.Equal("Skin_2", gm.VendingMachineRenderer.materials[0].name);
        // Skin 0 reads as unlocked even though Load had deleted every pref, so the game sets it
        // itself at start.
        Assert.Equal(1, PlayerPrefs.GetInt("VendingMachineSkin_0_Unlocked"));
        // Every vending row must hold exactly four VendingItem children once the scene has
        // started.
        Assert.All(gm.VendingRows, r => Assert.Equal(4, r.GetComponentsInChildren<VendingItem>().Length));
    }

    [Fact]
    public void LevelSelectionHidesLocksOfUnlockedLevelsAndStartsOnlyThose()
    {
        GameManager gm = Play.Game();
        // With two levels unlocked, the buttons for levels 1 and 2 lose their locks while level 3
        // keeps its lock.
        PlayerPrefs.SetInt("Game_LevelsUnlocked", 2);
        // This button is added at runtime with a copied-object name. The assertions below show it
        // is handled like the others: its lock stays active, just as Level3's does.
        GameObject copied = new GameObject("Level (3)");
        copied.transform.parent = gm.UI_LevelSelection.transform;
        new GameObject("LevelLock").transform.parent = copied.transform;
        copied.AddComponent<Game_LevelButton>();
        Play.Press("Levels");
        bool Locked(int level) => Scenes.Named["Level" + level].transform.Find("LevelLock").gameObject.activeSelf;
        Assert.False(Locked(1) || Locked(2));
        Assert.True(Locked(3) && copied.transform.Find("LevelLock").gameObject.activeSelf);
        // Pressing a locked level leaves the selection screen open and starts nothing.
        Play.Press("Level3");
        Assert.True(gm.UI_LevelSelection.activeSelf);
        Play.Press("Level2");
        // Button Level2 gives CurrentLevel 1, because level indexes count from zero.
        Assert.Equal(1, gm.CurrentLevel);
        Assert.True(gm.UI_InGame.activeSelf);
    }

    [Fact]
    public void StartingFadesShowsTutorialArrowsAndTheCashView()
    {
        GameManager gm = Play.Game();
        // The 50 cents added here are gone once the level starts, as the later "$:00,00" check
        // shows.
        gm.AddMoney(50);
        gm.CurrentLevel = 2;
        Scenes.Press("Play");
        // At 0.2 seconds the fader is partly opaque. After one more second, the in-game UI and the
        // first tutorial panel are showing.
        Host.Run(0.2f);
        Assert.InRange(Object.FindObjectOfType<ScreenFader>().Fader.color.a, 0.1f, 1f);
        Host.Run(1);
        Assert.True(gm.UI_InGame.activeSelf && gm.UI_Tut_1.activeInHierarchy);
        // Level index 2 puts arrows on three rows.
        Assert.Equal(3, Play.Arrowed(gm).Length);
        Assert.Equal("$:00,00", gm.MoneyInVendingMachineTxt.text);
        Assert.Equal(gm.View_Cash, gm.ViewTarget);
        Play.Press("Pause");
        Play.Press("Menu");
        // Endless mode puts an arrow on no row, but the first tutorial panel still shows.
        Play.Press("Endless");
        Assert.Empty(Play.Arrowed(gm));
        Assert.True(gm.UI_Tut_1.activeInHierarchy);
    }

    [Fact]
    public void KeysAndCoinsInsertMoneyWhileThePoolLasts()
    {
        GameManager gm = Play.Start();
        Play.Tap("Coin_50c");
        Play.Tap("Coin_10c");
        // The 50c coin plus the 10c coin give 60 cents.
        Assert.Equal("$:00,60", gm.MoneyInVendingMachineTxt.text);
        // Together, keys 1, 2 and 3 add 160 cents after a second, raising 60 to 220.
        Play.Key(KeyCode.Alpha1);
        Play.Key(KeyCode.Alpha2);
        Play.Key(KeyCode.Alpha3);
        Host.Run(1);
        Assert.Equal("$:02,20", gm.MoneyInVendingMachineTxt.text);
        // Four more presses of key 1 raise 220 to 520 cents, a rise of 300 cents.
        for (int i = 0; i < 4; i++) Play.Key(KeyCode.Alpha1);
        Host.Run(1);
        Assert.Equal("$:05,20", gm.MoneyInVendingMachineTxt.text);
    }

    [Fact]
    public void ClearCashEmptiesTheMachineAndButtonsPressIn()
    {
        GameManager gm = Play.Start();
        gm.AddMoney(250);
        Transform button = Scenes.Named["ClearCash"].transform;
        // After a single frame the money is already cleared and the button has moved along its
        // local z. After one second it is back at z 0.
        Host.Click(button.position);
        Host.RunFrame();
        Assert.Equal("$:00,00", gm.MoneyInVendingMachineTxt.text);
        Assert.True(button.localPosition.z > 0);
        Host.Run(1);
        Assert.Equal(0, button.localPosition.z);
        // This tap is here so that a Click sound is logged next to the ClearCash sound.
        Play.Tap("Number_1");
        Assert.Contains("sound: ClearCash", Play.Log.ToString());
        Assert.Contains("sound: Click", Play.Log.ToString());
    }

    [Fact]
    public void BottomButtonTogglesCashAndButtonsViews()
    {
        GameManager gm = Play.Start();
        // The first press switches from the cash view set at level start to the buttons view and
        // hides the coins; a second press switches back.
        Play.Press("BottomButton");
        Assert.Equal(gm.View_Buttons, gm.ViewTarget);
        Assert.Equal("Tap to add money!", gm.BottomButtonText.text);
        Assert.False(gm.CoinHolder.activeSelf);
        Play.Press("BottomButton");
        Assert.Equal(gm.View_Cash, gm.ViewTarget);
        Assert.True(gm.CoinHolder.activeSelf);
    }

    [Fact]
    public void BuyingEveryArrowedRowFinishesTheLevelAndUnlocksTheNext()
    {
        GameManager gm = Play.Start(1);
        string[] arrowed = Play.Arrowed(gm);
        // With no money inserted, this tap buys nothing, so DroppedItems stays empty.
        Play.Tap(arrowed[0]);
        Assert.Empty(gm.DroppedItems);
        // 400 cents cover both arrowed rows of level index 1. After one purchase the view target
        // moves to the item-drop view.
        gm.AddMoney(400);
        Play.Tap(arrowed[0]);
        Assert.Equal(1, gm.ItemsBought);
        Assert.Equal(gm.View_ItemDrop, gm.ViewTarget);
        Assert.True(gm.DroppedItems[0].GetComponent<VendingItem>().Bought);
        // Buying the last arrowed row finishes the level. For index 1 this saves 3 as
        // Game_LevelsUnlocked and labels the button "Next Level".
        Play.Tap(arrowed[1]);
        Assert.True(gm.UI_LevelFinished.activeSelf);
        Assert.Equal("Next Level", gm.NextContinueLevelButton.text);
        Assert.Equal(3, PlayerPrefs.GetInt("Game_LevelsUnlocked"));
    }

    [Fact]
    public void ReviewingSpinsABoughtItemUntilItIsTappedAway()
    {
        GameManager gm = Play.Start(2);
        gm.AddMoney(400);
        Play.Tap(Play.Arrowed(gm)[0]);
        Play.Tap(Play.Arrowed(gm)[1]);
        // A tray tap sends exactly one dropped item to the review position, where it spins in
        // front of the rotating background.
        Play.Tap("Tray");
        VendingItem first = gm.DroppedItems.Select(i => i.GetComponent<VendingItem>()).Single(i => i.GoToItemReview);
        Assert.Equal(gm.ItemReviewPos.position, first.transform.position);
        Assert.True(first.GetComponent<ObjectRotater>().enabled && gm.UI_RotatingBG.activeSelf);
        // The second tray tap destroys the reviewed item; Unity's overloaded == makes a destroyed
        // object compare equal to null.
        Play.Tap("Tray");
        Assert.True(first == null);
        // Tapping the review position destroys the remaining items, hides the background and
        // returns to the buttons view.
        Play.Tap("ItemReviewPos");
        Assert.DoesNotContain(gm.DroppedItems, i => i != null);
        Assert.False(gm.UI_RotatingBG.activeSelf);
        Assert.Equal(gm.View_Buttons, gm.ViewTarget);
    }

    [Fact]
    public void TutorialStepsThroughMoneyBuyAndReview()
    {
        GameManager gm = Play.Start(1);
        // Two presses of key 1 insert enough money to move from tutorial panel 1 to panel 2. A
        // purchase then moves it to panel 3, and a tray tap hides the tutorial.
        for (int i = 0; i < 2; i++) Play.Key(KeyCode.Alpha1);
        Host.Run(1);
        Assert.True(gm.UI_Tut_2.activeSelf && !gm.UI_Tut_1.activeSelf);
        Play.Tap(Play.Arrowed(gm)[0]);
        Assert.True(gm.UI_Tut_3.activeSelf && !gm.UI_Tut_2.activeSelf);
        Play.Tap("Tray");
        Assert.False(gm.UI_Tutorial.activeSelf);
    }

    [Fact]
    public void EscapeAndPauseToggleThePauseMenu()
    {
        GameManager gm = Play.Start();
        // Escape toggles pause from the in-game screen, and pressing Pause then Resume ends in the
        // same unpaused state.
        Play.Key(KeyCode.Escape);
        Assert.True(gm.PauseGame && gm.UI_PauseMenu.activeSelf);
        Play.Key(KeyCode.Escape);
        Assert.True(!gm.PauseGame && gm.UI_InGame.activeSelf);
        Play.Press("Pause");
        Play.Press("Resume");
        Assert.True(!gm.PauseGame && gm.UI_InGame.activeSelf);
    }

    [Fact]
    public void NextLevelReplayClearItemsAndBackToMenu()
    {
        GameManager gm = Play.Start();
        gm.AddMoney(200);
        // 200 cents buy the single arrowed row of level index 0, which finishes it; Next then
        // moves on to index 1.
        Play.Tap(Play.Arrowed(gm)[0]);
        Play.Press("Next");
        Assert.Equal(1, gm.CurrentLevel);
        gm.AddMoney(400);
        string[] arrowed = Play.Arrowed(gm);
        Assert.Equal(2, arrowed.Length);
        Play.Tap(arrowed[0]);
        // Buying a row that is not a level item fails the level. Replay then restores the same
        // arrowed rows and resets ItemsBought to 0.
        Play.Tap(gm.VendingRows.First(r => !r.IsLevelItem).name);
        Play.Press("Replay");
        Assert.True(gm.UI_InGame.activeSelf);
        Assert.Equal(arrowed, Play.Arrowed(gm));
        Assert.Equal(0, gm.ItemsBought);
        Play.Press("Pause");
        // ClearItems in the pause menu both unpauses and empties DroppedItems.
        Play.Press("ClearItems");
        Assert.True(!gm.PauseGame && gm.DroppedItems.Count == 0);
        Play.Press("Pause");
        Play.Press("Menu");
        Assert.True(gm.UI_MainMenu.activeSelf);
    }

    [Fact]
    public void SkinsApplyUnlockedOnesAndUnlockLockedOnesByVideo()
    {
        GameManager gm = Play.Start();
        Play.Press("Skins");
        // Skin1 starts out locked, so pressing it logs a reward video. After that it is applied
        // and saved as SelectedMaterial 1.
        Play.Press("Skin1");
        Assert.Contains("ads: reward video shown", Play.Log.ToString());
        Assert.Equal("Skin_1", gm.VendingMachineRenderer.materials[0].name);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedMaterial"));
        Play.Press("Skin0");
        Assert.Equal("Skin_0", gm.VendingMachineRenderer.materials[0].name);
        Assert.True(gm.NewSkinsTextObject.activeSelf);
        Play.Press("Skin2");
        Assert.False(gm.NewSkinsTextObject.activeSelf);
        Play.Press("Close");
        Assert.True(gm.UI_InGame.activeSelf);
    }

    [Fact]
    public void InstantCashAddsADollar()
    {
        GameManager gm = Play.Start();
        Play.Press("InstantCashGO");
        Assert.Equal("$:01,00", gm.MoneyInVendingMachineTxt.text);
    }

    [Fact]
    public void EveryThirdFinishOpensTheRatingPage()
    {
        GameManager gm = Play.Start();
        // LevelFinished is started directly three times. Only after the third finish is the rating
        // URL opened and ShowRateMe reset to 0.
        for (int finish = 1; finish <= 3; finish++)
        {
            Assert.DoesNotContain("open url", Play.Log.ToString());
            gm.StartCoroutine(gm.LevelFinished());
            Host.Run(1);
        }
        Assert.Contains("open url: " + gm.S.RateURL, Play.Log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("ShowRateMe"));
    }

    [Fact]
    public void BannersInterstitialsAndEventsReachTheirPlugins()
    {
        GameManager gm = Play.Start();
        gm.AddMoney(200);
        Play.Tap(Play.Arrowed(gm)[0]);
        string log = Play.Log.ToString();
        // A single purchase that finishes level index 0 is enough to log banner show and hide, an
        // interstitial load and the analytics finish event for level 0.
        foreach (string line in new[] { "ads: banner shown", "ads: banner hidden", "ads: interstitial loaded", "analytics: Gameplay / Level / Finished: 0" })
            Assert.Contains(line, log);
    }

    [Fact]
    public void ItemsSpinArrowsAndHouseAdPulseAndOneTreeShows()
    {
        GameManager gm = Play.Start(1);
        gm.AddMoney(200);
        Play.Tap(Play.Arrowed(gm)[0]);
        Play.Tap("Tray");
        Transform item = gm.DroppedItems[0].transform;
        Transform arrow = gm.VendingRows.First(r => r.IsLevelItem).Arrow.transform;
        Transform ad = Scenes.Named["HouseAd"].transform;
        float[] before = { item.eulerAngles.y, arrow.localScale.x, ad.localScale.x };
        // After 0.1 seconds the reviewed item's y rotation, the level row's arrow scale and the
        // house ad's scale must all have changed.
        Host.Run(0.1f);
        Assert.All(new[] { item.eulerAngles.y, arrow.localScale.x, ad.localScale.x }.Zip(before), p => Assert.NotEqual(p.Second, p.First));
        // GetComponentsInChildren also returns the Trees object's own Transform, and by default it
        // skips inactive children, so a length of 2 means exactly one active tree.
        Assert.Equal(2, Scenes.Named["Trees"].transform.GetComponentsInChildren<Transform>().Length);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        // A fresh temporary folder is the working directory for both runs, so the second run sees
        // only what the first one left there.
        string folder = Directory.CreateTempSubdirectory().FullName;
        string Run(string commands)
        {
            // Commands reach the launched assembly through standard input and its output is read
            // back.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Scenes).Assembly.Location) { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
            using Process example = Process.Start(start);
            example.StandardInput.Write(commands);
            // Closing input ends the command stream before the output is read to its end.
            example.StandardInput.Close();
            return example.StandardOutput.ReadToEnd();
        }
        Run("wait 4\npress Play\npress Skins\npress Skin1\n");
        // The second run only waits, yet it must report Skin_1, which the first run selected.
        Assert.Contains("skin Skin_1", Run("wait 4\n"));
    }
}
