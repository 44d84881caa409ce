/*
 * A purchase-failure dialog whose try-again button closes it, disables the main view manager,
 * shows a loading overlay, then retries the purchase a frame later.
 */
using UnityEngine;
using AYUI.UIController;
using AYUI.UIFrame;
using AYUI.UIData;

public class ShopFailedDialog : AY_DialogView
{
    public ShopFailedDialog()
    {

    }

    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(this.rectTransform);
        base.OnInit();
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_StoreTryAgain", BtnStoreTryAgain);
        base.InitButton();
    }

    private void BtnStoreTryAgain()
    {
        viewManager.CloseCurrDialog(AY_EffectType.None);
        AY_ViewManager.main.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8f, false);
        // The retry waits one frame, so it runs after the close, disable and overlay calls above.
        GameUtils.WaitForFramesDo(1, () =>
            {
                HintMgr.TryBuyAgain();
            });
    }
}
