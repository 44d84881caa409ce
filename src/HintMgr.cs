using AYUI.UIFrame;
using Billing;

/// <summary>
/// Buys hints from the app store. A refused purchase opens ShopFailedDialog, whose button calls
/// TryBuyAgain for the product last tried.
/// </summary>
public class HintMgr
{
    static string lastProductId;

    public static void BuyHints(string productId)
    {
        lastProductId = productId;
        TryBuyAgain();
    }

    public static void TryBuyAgain()
    {
        AppStore.Purchase(lastProductId, OnPurchaseAnswer);
    }

    static void OnPurchaseAnswer(bool paid)
    {
        AY_ViewManager.SetLoadingHud(false);
        AY_ViewManager.main.SetEnable();
        if (!paid)
            AY_ViewManager.main.OpenView<ShopFailedDialog>();
    }
}
