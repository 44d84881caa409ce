/*
 * Tests the game's views by placing built GameObjects inside ContentDialog, opened through the
 * main view manager, then stepping frames to check animations: box fitter insets, level rows, the
 * progress ring, the loading hud and the shop failed dialog. Serialize sets private fields by
 * reflection, Hud finds the hud by name, and MainEnabled reads whether the main canvas group is
 * interactable. Dialogs are closed with AY_EffectType.None at the end of a test because the view
 * manager is shared by all tests.
 */
using System.Reflection;
using AYUI;
using AYUI.UIData;
using AYUI.UIFrame;
using UnityEngine;
using Xunit;

public class ViewTests
{
    public ViewTests() => World.Start();

    /// <summary>A dialog whose content the test builds, as its prefab would bring it.</summary>
    public class ContentDialog : AY_DialogView
    {
        /// <summary>
        /// Must be set before OpenView, as OnInit moves whatever object it holds under the new
        /// dialog.
        /// </summary>
        public static GameObject content;
        public override void OnInit()
        {
            base.OnInit();
            content.transform.SetParent(transform);
        }
    }

    /// <summary>
    /// Returns the same content so callers can read its components after the dialog opens.
    /// </summary>
    static GameObject Open(GameObject content)
    {
        ContentDialog.content = content;
        AY_ViewManager.main.OpenView<ContentDialog>();
        return content;
    }

    // The engine sets [SerializeField] fields from the scene.
    static void Serialize(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static LoadingHud Hud() => GameObject.Find("LoadingHud")?.GetComponent<LoadingHud>();
    static bool MainEnabled => AY_ViewManager.main.GetComponent<CanvasGroup>().interactable;

    [Fact]
    public void BoxFitterSetsTheBottomInsetToHeightTimesRatio()
    {
        // Only sizeDelta is set and no frame stepped, yet the inset must be 40: 400 high times a
        // ratio of 0.1.
        RectTransform target = new GameObject("target", typeof(RectTransform)).GetComponent<RectTransform>();
        GameObject box = new GameObject("box", typeof(BoxFitter));
        Serialize(box.GetComponent<BoxFitter>(), "m_TargetTransform", target);
        ((RectTransform)box.transform).sizeDelta = new Vector2(300, 400);
        Assert.Equal(40, target.offsetMin.y, 3);
    }

    [Fact]
    public void LevelRowsCommitTheirDataAndPlayEnterAndExit()
    {
        // Two rows, each with an anim child and a 4 by 50 line; opening expects the first line at
        // y 1000 with height 1050 and the second at y 0 with height 50.
        GameObject grid = new GameObject("grid", typeof(AY_GridView));
        var anims = new GameObject[2];
        var lines = new RectTransform[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject row = new GameObject("row", typeof(RectTransform), typeof(LevelItemViewSaying));
            row.transform.SetParent(grid.transform);
            anims[i] = new GameObject("anim", typeof(RectTransform));
            anims[i].transform.SetParent(row.transform);
            lines[i] = new GameObject("line", typeof(RectTransform)).GetComponent<RectTransform>();
            lines[i].sizeDelta = new Vector2(4, 50);
            Serialize(row.GetComponent<LevelItemViewSaying>(), "m_Line", lines[i]);
        }
        Open(grid);
        Assert.Equal(new[] { 1000f, 1050f, 0f, 50f }, new[] { lines[0].localPosition.y, lines[0].sizeDelta.y, lines[1].localPosition.y, lines[1].sizeDelta.y });
        Transform anim = anims[1].transform;
        // The group is expected to have been added during open; enter starts at scale 0.85 and
        // alpha 0, fades mid-way at 0.15 s and ends at scale 1, alpha 1 by 0.3 s.
        CanvasGroup group = anims[1].GetComponent<CanvasGroup>();
        Assert.Equal((0.85f, 0f), (anim.localScale.x, group.alpha));
        World.Steps(0.15f);
        Assert.InRange(group.alpha, 0.1f, 0.9f);
        World.Steps(0.15f);
        Assert.Equal((1f, 1f), (anim.localScale.x, group.alpha));
        // Exit takes the anim back to scale 0.85 and alpha 0 and moves it up to y 100 within 0.2
        // s.
        grid.GetComponent<AY_GridView>().Play("exit");
        World.Steps(0.2f);
        Assert.Equal((0.85f, 100f, 0f), (anim.localScale.x, anim.localPosition.y, group.alpha));
        AY_ViewManager.main.CloseCurrDialog(AY_EffectType.None);
    }

    [Fact]
    public void ProgressRingGrowsByTheNewlyWonLevel()
    {
        // A new win in pack 1 at level 3 starts the ring at 72 degrees and grows it to 108 over
        // 0.8 s, that is 2 then 3 tenths of 360, as the first pack's 10 levels give.
        GameApp.player.lastLevelWinInfo = new Player.LevelWinInfo { SelectedMainLevel = 1, SelectedSubLevel = 3, IsNewLevel = true };
        SectorGraphic ring = Open(new GameObject("ring", typeof(SectorGraphic), typeof(LevelProgressBar))).GetComponent<SectorGraphic>();
        Assert.Equal(72, ring.Degrees, 3);
        World.Steps(0.4f);
        Assert.InRange(ring.Degrees, 80, 100);
        World.Steps(0.4f);
        Assert.Equal(108, ring.Degrees, 3);
        AY_ViewManager.main.CloseCurrDialog(AY_EffectType.None);
    }

    [Fact]
    public void ProgressRingOfAnOldWinIsFullForEarlierPacksAndCountsDoneLevelsInTheTopPack()
    {
        // Top pack 2, level 4; the ring is not opened in a dialog, so Play is called on it
        // directly.
        Player player = GameApp.player;
        player.TopMainLevel = player.SelectedMainLevel = 2;
        player.TopSubLevel = 4;
        GameObject ring = new GameObject("ring", typeof(SectorGraphic), typeof(LevelProgressBar));
        player.lastLevelWinInfo = new Player.LevelWinInfo { SelectedMainLevel = 1, SelectedSubLevel = 5 };
        ring.GetComponent<LevelProgressBar>().Play("init");
        // An old win in an earlier pack shows the full 360.
        Assert.Equal(360, ring.GetComponent<SectorGraphic>().Degrees);
        player.lastLevelWinInfo = new Player.LevelWinInfo { SelectedMainLevel = 2, SelectedSubLevel = 2 };
        ring.GetComponent<LevelProgressBar>().Play("init");
        ring.GetComponent<LevelProgressBar>().Play("enter");
        World.Steps(1);
        // An old win in the top pack settles at 90 degrees, a quarter turn, as 3 of the second
        // pack's 12 levels give.
        Assert.Equal(90, ring.GetComponent<SectorGraphic>().Degrees, 3);
    }

    [Fact]
    public void LoadingHudStopButtonCancelsOnlyAfterCancelTimeAndDirectBackAtOnce()
    {
        // Main is disabled first so the test can see the hud enable it again; with a 2 s cancel
        // time, Stop at 1 s is ignored and at 3 s it cancels and removes the hud.
        AY_ViewManager.main.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 2f, true);
        LoadingHud hud = Hud();
        World.Steps(1);
        hud.OnClick("btn_StopLoading");
        Assert.False(hud.IsCancelled());
        World.Steps(2);
        hud.OnClick("btn_StopLoading");
        Assert.True(hud.IsCancelled());
        Assert.Null(Hud());
        Assert.True(MainEnabled);
        // With direct back set, Android back closes the hud at once.
        AY_ViewManager.SetLoadingHud(true, 2f, true);
        Hud().OnClick("btn_AndroidBack");
        Assert.Null(Hud());
    }

    [Fact]
    public void LoadingHudNeverStopsAtCancelTimeZeroAndBackWithoutDirectBackWaitsLikeStop()
    {
        // Cancel time 0 means Stop never works, even after 10 s.
        AY_ViewManager.SetLoadingHud(true, 0f, true);
        World.Steps(10);
        Hud().OnClick("btn_StopLoading");
        Assert.NotNull(Hud());
        // Without direct back, Android back acts like Stop: ignored at first, it closes only after
        // the 2 s cancel time.
        AY_ViewManager.SetLoadingHud(true, 2f, false);
        Hud().OnClick("btn_AndroidBack");
        Assert.NotNull(Hud());
        World.Steps(2.5f);
        Hud().OnClick("btn_AndroidBack");
        Assert.Null(Hud());
    }

    [Fact]
    public void RefusedPurchaseOpensShopFailedDialogWhoseButtonRetriesAFrameLater()
    {
        // The purchase is expected to be refused and open ShopFailedDialog; try again closes it,
        // disables main and shows a hud that Android back cannot close, and a frame later the
        // retry fails again, reopening the dialog, removing the hud and re-enabling main.
        HintMgr.BuyHints("hints_10");
        GameObject.Find("ShopFailedDialog").GetComponent<ShopFailedDialog>().OnClick("btn_StoreTryAgain");
        Assert.Null(GameObject.Find("ShopFailedDialog"));
        Assert.False(MainEnabled);
        Hud().OnClick("btn_AndroidBack");
        Assert.NotNull(Hud());
        EngineHost.Step();
        Assert.NotNull(GameObject.Find("ShopFailedDialog"));
        Assert.Null(Hud());
        Assert.True(MainEnabled);
        AY_ViewManager.main.CloseCurrDialog(AY_EffectType.None);
    }
}
