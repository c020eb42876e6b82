/*
 * Static purchase flow. RequestPurchase records the source, installs a completion delegate on
 * IapManager, and starts the store purchase for the template's IAP id. Success and repeated
 * purchases both run the reward path in OnShopPurchaseSuccess, and every outcome is reported
 * through RenveVanHelper.Track.
 */
using Common;
using System;
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    public const int RESTORE_TAG = 9001;
    public const int PURCHASED_TAG = 9002;
    private static int savedIapSource = -1;

    public static void OnBuyAds()
    {
        GameData.SetNoAds(true);
        WJUtils.RemoveAds();
    }

    public static void RequestPurchase(string configKey, int iapSource, Action onSuccess, Vector3? coinPos = null)
    {
        // Sources above 10000 keep only the remainder modulo 10000; for example, 10003 becomes 3.
        if (iapSource > 10000)
            iapSource %= 10000;
        savedIapSource = iapSource;
        var config = StoreTemplate.Tem(configKey);
        RenveVanHelper.Track("iap", 1, iapSource);
        // Replaces any earlier delegate, so only the latest request receives the result.
        IapManager.purchaseFinishDelegate = (sku, result) =>
        {
            // A repeated purchase is tracked differently but still grants the rewards.
            if (result == IapManager.IapResult.Success || result == IapManager.IapResult.RepeatedPurchase
                || result == IapManager.IapResult.IOSSandboxSuccess)
            {
                if (result == IapManager.IapResult.Success
                || result == IapManager.IapResult.IOSSandboxSuccess)
                {
                    IapManager.SkuInfo info = IapManager.GetSkuInfo(config.IapId);
                    float price = float.Parse(info.numericPrice);
                    string currencyCode = info.currency;
                    // Revenue is tracked for fresh purchases other than "VIP". Example:
                    // numericPrice "4.99" in USD gives 499 and the string "499.USD".
                    if (configKey != "VIP")
                    {
                        long num = Convert.ToInt32(price * 100);
                        string revenue = num.ToString() + "." + currencyCode;
                        RenveVanHelper.Track("iap", 2, iapSource);
                        RenveVanHelper.Track("pay", iapSource, config.key, revenue);
                    }
                }
                else
                {

                    RenveVanHelper.Track("iap", 3, iapSource,3);
                }
                Debug.Log("购买回调" + result);
                OnShopPurchaseSuccess(config.key, coinPos);
                if (onSuccess != null) onSuccess();
                // Clearing the captured action means the caller's callback runs at most once, even
                // if this delegate fires again.
                onSuccess = null;
                Debug.Log(string.Format("===IAP Callback: Buy {0} Success", configKey));
            }
            else
            {
                Debug.Log("购买失败" + result);
                if (result == IapManager.IapResult.UserCancelled)
                {
                    RenveVanHelper.Track("iap", 3, iapSource,1);
                }
                else
                {
                    RenveVanHelper.Track("iap", 3, iapSource,2);
                }
            }
        };
        IapManager.InAppPurchase(config.IapId);
    }

    public static void OnShopPurchaseSuccess(string key, Vector3? coinPos)
    {
        var config = StoreTemplate.Tem(key);
        // Coins are granted for any template with GetCoin above 0; "NoAds" and "Lucky Bundle" also
        // switch ads off.
        if (config.GetCoin > 0)
        {
            GameData.SetCoin(config.GetCoin, coinPos, true);
        }
        switch (key)
        {
            case "NoAds":
                OnBuyAds();
                break;
            case "Lucky Bundle":
                OnBuyAds();
                break;
        }
    }
    /// <summary>
    /// Reports against the source saved by the most recent RequestPurchase.
    /// </summary>
    public static void OnShopPurchaseFail(string result)
    {
        RenveVanHelper.Track("iap", 3, savedIapSource, result);
        Debug.Log("=== IAP Callback: Fail " + result);
    }
}
