/*
 * Checks the rules the jobs rely on, calling GameManager methods directly or through Play. It
 * covers money formatting and its cap, the number of rows each level arrows, failed and endless
 * purchases, tutorial stage gating and timeout, the screens where Escape is ignored, and how level
 * index 3 handles ads and unlocks. Each fact reloads the game through Play, so prefs start out
 * empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void MoneyShowsAsDollarsAndCentsCappedAt9999()
    {
        GameManager gm = Play.Game();
        // 1205 cents shows as 12 dollars and 05 cents; negative amounts show as zero.
        Assert.Equal("$:12,05", gm.CentsToString(1205));
        Assert.Equal("$:00,07", gm.CentsToString(7));
        Assert.Equal("$:00,00", gm.CentsToString(0));
        Assert.Equal("$:00,00", gm.CentsToString(-30));
        // 9999 cents is the largest amount shown. One more cent still shows 99,99, but with a
        // space after the colon, which marks the cap.
        gm.AddMoney(9999);
        Assert.Equal("$:99,99", gm.MoneyInVendingMachineTxt.text);
        gm.AddMoney(1);
        Assert.Equal("$: 99,99", gm.MoneyInVendingMachineTxt.text);
    }

    [Fact]
    public void EachLevelArrowsItsNumberOfDistinctRowsAndTheLastLevelRepeats()
    {
        GameManager gm = Play.Game();
        // For each index, ShowLevel must arrow Levels[index] rows, and those must be exactly the
        // rows flagged IsLevelItem.
        for (gm.CurrentLevel = 0; gm.CurrentLevel < gm.Levels.Length; gm.CurrentLevel++)
        {
            gm.ShowLevel();
            Assert.Equal(gm.Levels[gm.CurrentLevel], Play.Arrowed(gm).Length);
            Assert.Equal(Play.Arrowed(gm).Length, gm.VendingRows.Count(r => r.IsLevelItem));
        }
        gm.CurrentLevel = gm.Levels.Length - 1;
        // Calling NextLevel from the last index leaves CurrentLevel there, so the last level
        // repeats.
        gm.NextLevel();
        Assert.Equal(gm.Levels.Length - 1, gm.CurrentLevel);
    }

    [Fact]
    public void AnUnarrowedRowFailsTheLevelAndEndlessFinishesEachPurchase()
    {
        GameManager gm = Play.Start(1);
        gm.AddMoney(200);
        // A row that is not a level item fails the level with the GameOver sound. In endless mode
        // any purchase finishes it with "Continue" and leaves Game_LevelsUnlocked at 1.
        Play.Tap(gm.VendingRows.First(r => !r.IsLevelItem).name);
        Assert.True(gm.UI_LevelFailed.activeSelf);
        Assert.Contains("sound: GameOver", Play.Log.ToString());
        Play.Press("Menu");
        Play.Press("Endless");
        gm.AddMoney(200);
        Play.Tap("Row_1");
        Assert.True(gm.UI_LevelFinished.activeSelf);
        Assert.Equal("Continue", gm.NextContinueLevelButton.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Game_LevelsUnlocked"));
    }

    [Fact]
    public void TutorialStagesOnlyAdvanceFromTheirOwnPanelAndItHidesAfter12Seconds()
    {
        GameManager gm = Play.Start();
        // Calls for stages 1 and 2 leave panel 1 showing, and so does stage 0 before any money is
        // inserted. Once 200 cents are added, the later calls reach panel 2.
        gm.tutorialint = 1;
        gm.NextTutorial();
        gm.tutorialint = 2;
        gm.NextTutorial();
        Assert.True(gm.UI_Tut_1.activeSelf);
        gm.tutorialint = 0;
        gm.NextTutorial();
        Assert.True(gm.UI_Tut_1.activeSelf);
        gm.AddMoney(200);
        gm.NextTutorial();
        gm.tutorialint = 2;
        gm.NextTutorial();
        Assert.True(gm.UI_Tut_2.activeSelf);
        // Twelve seconds later the whole tutorial is hidden.
        Host.Run(12);
        Assert.False(gm.UI_Tutorial.activeSelf);
    }

    [Fact]
    public void EscapeIsIgnoredOnMenusAndResultScreens()
    {
        GameManager gm = Play.Game();
        // Escape changes nothing on the main menu, the level selection, the skins menu or the
        // level-finished screen, and it never opens the pause menu there.
        Play.Key(KeyCode.Escape);
        Assert.True(gm.UI_MainMenu.activeSelf);
        Play.Press("Levels");
        Play.Key(KeyCode.Escape);
        Assert.True(gm.UI_LevelSelection.activeSelf);
        Play.Press("Level1");
        Play.Press("Skins");
        Play.Key(KeyCode.Escape);
        Assert.True(gm.UI_SkinsMenu.activeSelf);
        Play.Press("Close");
        gm.AddMoney(200);
        Play.Tap(Play.Arrowed(gm)[0]);
        Play.Key(KeyCode.Escape);
        Assert.True(gm.UI_LevelFinished.activeSelf);
        Assert.False(gm.UI_PauseMenu.activeSelf);
    }

    [Fact]
    public void LevelIndexThreeShowsTheOtherInterstitialAndSkipsTheRateMeCount()
    {
        // Finishing index 3 loads the other interstitial instead of the usual one, leaves
        // ShowRateMe at 0 and saves 5 as Game_LevelsUnlocked.
        GameManager gm = Play.Start(3);
        gm.StartCoroutine(gm.LevelFinished());
        Host.Run(1);
        Assert.Contains("ads: other interstitial loaded", Play.Log.ToString());
        Assert.DoesNotContain("ads: interstitial loaded", Play.Log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("ShowRateMe"));
        Assert.Equal(5, PlayerPrefs.GetInt("Game_LevelsUnlocked"));
    }
}
