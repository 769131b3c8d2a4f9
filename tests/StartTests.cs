using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StartTests
{
    [Fact]
    public void SplashWaitsFadesAndLoadsTheGameAtTheMainMenu()
    {
        Play.Load(0);
        Host.Run(2.9f);
        Assert.Null(Object.FindObjectOfType<GameManager>());
        Host.Run(1);
        GameManager gm = Object.FindObjectOfType<GameManager>();
        Assert.True(gm.UI_MainMenu.activeSelf);
        Assert.Equal("$:00,00", gm.MoneyInVendingMachineTxt.text);
    }
}
