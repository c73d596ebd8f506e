/*
 * Wraps Unity IAP purchases through one lazily created shared instance: once the store calls
 * OnInitialized, the stored controller serves prices and starts purchases, and OnPurchaseClicked
 * keeps the caller's callback so OnPurchaseFailed can report false and hide the loading tip the
 * purchase showed.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class CrossIAPManager : IStoreListener
{
    public static string ProductID_Life = "hero.blood";
    public static string ProductID_Torch = "hero.torch";
    public static string ProductID_Reel = "hero.reel";
    
    IStoreController controller;
    IExtensionProvider extensions;
    System.Action<bool> callback;


    private static CrossIAPManager _instance = null;

    /// 获取单一实例
    public static CrossIAPManager Ins
    {
        get
        {
            if (_instance == null)
                _instance = new CrossIAPManager();

            return _instance;
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
    }

    public string GetPriceStringWithID(string productId)
    {
        // Stays empty until the store has initialized and handed over its controller.
        string priceStr = string.Empty;
        if (controller != null)
        {
            Product product = controller.products.WithID(productId);
            priceStr = product.metadata.localizedPriceString;
        }
        return priceStr;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {

    }

    public void OnPurchaseClicked(string productId, System.Action<bool> cb)
    {
        if (YUtil.isGameTest)
        {
            Toast.ShowMsgByKey("Msg.NotAvailable");
            return;
        }

        if (!YUtil.isIAPON)
        {
            Toast.ShowMsgByKey("Msg.NotAvailable");
            return;
        }

        // In the editor the purchase is skipped and reported as successful at once, with no
        // loading tip.
        if (YUtil.isEditorRuntime())
        {
            if (cb != null) cb.Invoke(true);
            return;
        }

        TipsLoading.Show();
        // Only one callback is kept, so a second purchase started before the first ends replaces
        // it.
        callback = cb;
        controller.InitiatePurchase(productId);
    }

    // 内购结果确认返回
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Every purchase is acknowledged to the store as finished.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        if (callback != null) callback.Invoke(false);
        TipsLoading.Hide();
    }
}
