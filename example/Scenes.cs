// The host's part: builds scene 0 (splash) and scene 1 (game) in code, as the editor's scenes
// would hold them, with blank, named placeholders for the art; and reads what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Build is handed to Host.BuildScene; every object it makes through Make is listed in Named, and
/// every UI button with its action in Buttons, which Press and Screen then read.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// As masks these become 1 &lt;&lt; 9 = 512 for rows and 1 &lt;&lt; 8 = 256 for items, so a
    /// raycast can look for rows alone or items alone.
    /// </summary>
    public const int ItemLayer = 8, RowLayer = 9;
    /// <summary>Every object built by name, for taps.</summary>
    public static readonly Dictionary<string, GameObject> Named = new Dictionary<string, GameObject>();
    /// <summary>
    /// Press takes the first active entry with a matching name, so the three buttons called Menu
    /// each work only while their own panel is shown.
    /// </summary>
    static readonly List<(GameObject Button, Action Click)> Buttons = new List<(GameObject, Action)>();

    /// <summary>
    /// Both registries are cleared first because Host.Load has just dropped the old scene's
    /// objects; scene 0 gets the fader and the splash mover, any other index the fader and the
    /// game.
    /// </summary>
    public static void Build(int index)
    {
        Named.Clear();
        Buttons.Clear();
        Make("ScreenFader").AddComponent<ScreenFader>().Fader = Make("Fader").AddComponent<Image>();
        if (index == 0) Make("MoveToGameScene").AddComponent<MoveToGameScene>();
        else Game();
    }

    static void Game()
    {
        GameManager gm = Make("GameManager").AddComponent<GameManager>();
        // Each public GameObject, Transform, ParticleSystem or Text field of GameManager gets a
        // new object named after the field, which is how Screen can later list shown panels by
        // those names; other fields are set below.
        foreach (FieldInfo f in typeof(GameManager).GetFields())
        {
            if (f.FieldType == typeof(GameObject)) f.SetValue(gm, Make(f.Name));
            if (f.FieldType == typeof(Transform)) f.SetValue(gm, Make(f.Name).transform);
            if (f.FieldType == typeof(ParticleSystem)) f.SetValue(gm, Make(f.Name).AddComponent<ParticleSystem>());
            if (f.FieldType == typeof(Text)) f.SetValue(gm, Make(f.Name).AddComponent<Text>());
        }
        foreach (GameObject tut in new[] { gm.UI_Tut_1, gm.UI_Tut_2, gm.UI_Tut_3 }) tut.transform.parent = gm.UI_Tutorial.transform;
        gm.UI_Tutorial.SetActive(false);
        gm.UI_RotatingBG.SetActive(false);
        gm.NewSkinsTextObject.transform.parent = gm.UI_InGame.transform;
        gm.InstantCashGO.transform.parent = gm.UI_InGame.transform;
        gm.MainCam.gameObject.AddComponent<Camera>();
        // The camera's z of -10 puts every ray origin in front of the colliders, which all lie at
        // z -2 or more, so taps can reach them.
        gm.MainCam.position = gm.View_Buttons.position = new Vector3(-3, 5, -10);
        gm.View_Cash.position = new Vector3(-5, 1, -10);
        gm.View_ItemDrop.position = new Vector3(0, -1, -10);
        gm.ItemReviewPos.position = new Vector3(6, 5, -2);
        gm.CoinSpawnPos.position = new Vector3(-5, 3, 0);

        // The coins that are tapped, the pools they spawn from, and the machine's buttons.
        gm.CoinHolder.transform.position = new Vector3(-6, 0, 0);
        string[] coins = { "Coin_1d", "Coin_10c", "Coin_50c" };
        // The coins stand one unit apart under CoinHolder, so Coin_10c, the second, sits at world
        // (-6, 1, 0); each is tagged with its own name.
        for (int i = 0; i < coins.Length; i++) Tappable(coins[i], coins[i], ItemLayer, gm.CoinHolder.transform, new Vector3(0, i, 0));
        // Every copy in a pool carries the cents given here, so a Coin_1d copy adds 100 when it
        // lands.
        gm.Pool_Coins_1d = Pool("Coin_1d", 100);
        gm.Pool_Coins_10c = Pool("Coin_10c", 10);
        gm.Pool_Coins_50c = Pool("Coin_50c", 50);
        Tappable("ClearCash", "ClearCash", ItemLayer, null, new Vector3(-3, 0, 0)).AddComponent<ClearCash>();
        for (int i = 1; i <= 3; i++) Tappable("Number_" + i, "NumberButton", ItemLayer, null, new Vector3(-3, i, 0)).AddComponent<ClearCash>();

        // Ten rows, each with its arrow and a soda whose copies fill it; bought sodas land in the tray.
        GameObject prefabs = Make("Prefabs");
        // The holder is inactive, so the three sodas under it are never woken and never hit by a
        // raycast; rows get copies of them through Instantiate.
        prefabs.SetActive(false);
        GameObject[] sodas = new[] { "Cola", "Lemonade", "Orange" }.Select(name =>
        {
            GameObject soda = Tappable(name, "Item", ItemLayer, prefabs.transform, new Vector3());
            soda.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            soda.AddComponent<VendingItem>();
            soda.AddComponent<ObjectRotater>();
            return soda;
        }).ToArray();
        Transform tray = Make("Tray").transform;
        tray.position = new Vector3(0, -1, 0);
        // Row i sits at y = i with a 4 by 0.8 box and costs 100 + 10 * i, so row 1 costs 110 and
        // row 10 costs 200; i % 3 picks its soda, so row 1 gets Lemonade and row 3 Cola.
        gm.VendingRows = Enumerable.Range(1, 10).Select(i =>
        {
            GameObject row = Tappable("Row_" + i, "Untagged", RowLayer, null, new Vector3(0, i, 0));
            row.transform.localScale = new Vector3(4, 0.8f, 1);
            VendingRow vr = row.AddComponent<VendingRow>();
            vr.Arrow = Make("Arrow", row.transform);
            vr.Arrow.transform.localPosition = new Vector3(-2.5f, 0, 0);
            vr.Arrow.AddComponent<ObjectScaler>();
            vr.Arrow.SetActive(false);
            vr.Price = 100 + 10 * i;
            vr.Item = sodas[i % sodas.Length];
            vr.Tray = tray;
            return vr;
        }).ToArray();
        // VendingRow.BuyItem ends a level once ItemsBought reaches Levels[CurrentLevel], so the
        // five levels need 1, 2, 3, 3 and 4 level items bought.
        gm.Levels = new[] { 1, 2, 3, 3, 4 };
        gm.RowMask = 1 << RowLayer;
        gm.ItemMask = 1 << ItemLayer;
        gm.VendingMachineMaterials = Enumerable.Range(0, 3).Select(i => new Material("Skin_" + i)).ToArray();
        gm.VendingMachineRenderer = Make("VendingMachine").AddComponent<MeshRenderer>();
        gm.VendingMachineRenderer.materials = new[] { gm.VendingMachineMaterials[0] };
        gm.MoneyInVendingMachineTxt = Make("MoneyDisplay").AddComponent<TextMesh>();

        GameObject sound = Make("SoundManager");
        gm.SM = sound.AddComponent<SoundManager>();
        gm.SM.Source = sound.AddComponent<AudioSource>();
        gm.SM.ClickClip = new AudioClip("Click");
        gm.SM.ClearCashClip = new AudioClip("ClearCash");
        gm.SM.GameOverClip = new AudioClip("GameOver");
        gm.SM.FinishClip = new AudioClip("Finish");
        gm.S = Make("Socials").AddComponent<Socials>();
        gm.S.RateURL = "https://example.org/rate-the-vending-machine";
        Make("VideoAdHandler").AddComponent<VideoAdHandler>();
        Make("AdsHandler").AddComponent<AdsHandler>();
        Make("vg_interstitial").AddComponent<vg_interstitial>();
        Make("GoogleAnalyticsV4").AddComponent<GoogleAnalyticsV4>();

        // The buttons of each screen call what the scene's buttons call.
        Button("Play", gm.UI_MainMenu, () => gm.StartGame());
        Button("Endless", gm.UI_MainMenu, () => gm.StartGame(true));
        Button("Levels", gm.UI_MainMenu, gm.ShowLevelSelection);
        // Each level button gets a LevelLock child; Screen lists the level as locked for as long
        // as that child is active.
        for (int i = 1; i <= gm.Levels.Length; i++)
        {
            GameObject level = Make("Level" + i, gm.UI_LevelSelection.transform);
            Make("LevelLock", level.transform);
            Buttons.Add((level, level.AddComponent<Game_LevelButton>().LevelButtonPressed));
        }
        Button("Pause", gm.UI_InGame, gm.PauseTheGame);
        Button("Skins", gm.UI_InGame, gm.ShowSkinsMenu);
        // The label is moved under its button so it hides along with it; NextContinueLevelButton
        // is moved under Next the same way below.
        gm.BottomButtonText.transform.parent = Button("BottomButton", gm.UI_InGame, gm.BottomButtonPressed).transform;
        Buttons.Add((gm.InstantCashGO, gm.InstantCash));
        Button("Resume", gm.UI_PauseMenu, gm.PauseTheGame);
        Button("ClearItems", gm.UI_PauseMenu, gm.ClearItems);
        Button("Menu", gm.UI_PauseMenu, gm.BackToMainMenu);
        gm.NextContinueLevelButton.transform.parent = Button("Next", gm.UI_LevelFinished, gm.NextLevel).transform;
        Button("Menu", gm.UI_LevelFinished, gm.BackToMainMenu);
        Button("Replay", gm.UI_LevelFailed, gm.ReplayLevel);
        Button("Menu", gm.UI_LevelFailed, gm.BackToMainMenu);
        for (int i = 0; i < gm.VendingMachineMaterials.Length; i++)
        {
            // Copied on each pass because the lambda captures a variable, and capturing i itself
            // would leave every skin button calling with 3.
            int skin = i;
            Button("Skin" + i, gm.UI_SkinsMenu, () => gm.SelectOrUnlockVendingMachineSkin(skin));
        }
        Button("Close", gm.UI_SkinsMenu, gm.CloseSkinsMenu);

        GameObject houseAd = Make("HouseAd");
        houseAd.AddComponent<Image>();
        houseAd.AddComponent<HouseAdsScaler>();
        GameObject trees = Make("Trees");
        for (int i = 1; i <= 3; i++) Make("Tree_" + i, trees.transform);
        trees.AddComponent<RandomRotation>();
    }

    /// <summary>
    /// A later object whose name is already in Named replaces the earlier one, so after Game the
    /// tap target called Menu is the one under UI_LevelFailed.
    /// </summary>
    static GameObject Make(string name, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        Named[name] = g;
        return g;
    }

    /// <summary>
    /// The collider's box comes from the object's scale in Physics.Raycast, and the layer decides
    /// which of the two masks above can hit it.
    /// </summary>
    static GameObject Tappable(string name, string tag, int layer, Transform parent, Vector3 localPosition)
    {
        GameObject g = Make(name, parent);
        g.tag = tag;
        g.layer = layer;
        g.transform.localPosition = localPosition;
        g.AddComponent<Collider>();
        return g;
    }

    /// <summary>
    /// Pooled coins are built with new GameObject, so they stay out of Named, and they start
    /// inactive, so a copy's OnEnable drop runs only once it is activated.
    /// </summary>
    static GameObject[] Pool(string name, int cents) => Enumerable.Range(1, 3).Select(i =>
    {
        GameObject coin = new GameObject(name + "_Pooled");
        coin.AddComponent<Coin>().Cents = cents;
        coin.SetActive(false);
        return coin;
    }).ToArray();

    /// <summary>
    /// The button becomes a child of its panel, so Press and tap find it only while that panel is
    /// shown.
    /// </summary>
    static GameObject Button(string name, GameObject panel, Action click)
    {
        GameObject button = Make(name, panel.transform);
        Buttons.Add((button, click));
        return button;
    }

    /// <summary>Clicks the shown UI button of that name; false when none is shown.</summary>
    public static bool Press(string name)
    {
        (GameObject Button, Action Click) shown = Buttons.FirstOrDefault(b => b.Button.name == name && b.Button.activeInHierarchy);
        // With no match, FirstOrDefault yields a default tuple whose Click is null, so nothing
        // runs and false is returned.
        shown.Click?.Invoke();
        return shown.Click != null;
    }

    /// <summary>One line: what the screen shows now.</summary>
    public static string Screen()
    {
        Image fader = Object.FindObjectOfType<ScreenFader>().Fader;
        string fade = fader.enabled ? $" | fade {fader.color.a:0.00}" : "";
        GameManager gm = Object.FindObjectOfType<GameManager>();
        if (gm == null) return "screen: splash" + fade;
        // Lists the active GameObject fields of GameManager in declaration order, by the names
        // Game gave them.
        IEnumerable<string> shown = typeof(GameManager).GetFields().Where(f => f.FieldType == typeof(GameObject))
            .Select(f => (GameObject)f.GetValue(gm)).Where(g => g.activeInHierarchy).Select(g => g.name);
        IEnumerable<string> arrows = gm.VendingRows.Where(r => r.Arrow.activeSelf).Select(r => $"{r.name} x{r.Arrow.transform.localScale.x:0.00}");
        // Destroyed items compare equal to null, so bought items already removed drop out of the
        // tray list.
        IEnumerable<string> tray = gm.DroppedItems.Where(i => i != null).Select(i => i.GetComponent<VendingItem>().GoToItemReview
            ? $"{i.name} under review, turned {i.transform.eulerAngles.y:0}" : i.name);
        IEnumerable<string> locked = gm.UI_LevelSelection.transform.GetComponentsInChildren<Transform>().Where(t => t.name == "LevelLock").Select(t => t.parent.name);
        // GetComponentsInChildren starts with Trees itself, so trees[0] is the holder whose turn
        // is shown and trees[1] its first active tree.
        Transform[] trees = Object.FindObjectOfType<RandomRotation>().GetComponentsInChildren<Transform>();
        return $"screen: {string.Join(" ", shown)}{(locked.Any() ? " | locked " + string.Join(" ", locked) : "")} | money {gm.MoneyInVendingMachineTxt.text} | button \"{gm.BottomButtonText.text}\""
            + $" | view {gm.ViewTarget.name} | arrows {string.Join(", ", arrows)} | tray {string.Join(", ", tray)}"
            + $" | skin {gm.VendingMachineRenderer.materials[0].name}{fade} | house ad x{Object.FindObjectOfType<HouseAdsScaler>().transform.localScale.x:0.00}"
            + $" | trees {trees[1].name} turned {trees[0].eulerAngles.y:0}";
    }
}
