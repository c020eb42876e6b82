// Stand-in for the billing service: every purchase is answered unpaid (Failed). Only a test's own
// call to SetAnswer may give another answer and the price the store reports.
using System;

public static class IapManager
{
    public enum IapResult
    {
        Success,
        Failed,
        UserCancelled,
        RepeatedPurchase,
        IOSSandboxSuccess,
    }

    public class SkuInfo
    {
        public string numericPrice;
        public string currency;
    }

    public static Action<string, IapResult> purchaseFinishDelegate;

    private static IapResult s_Answer = IapResult.Failed;
    private static string s_Price = "0";

    public static void SetAnswer(IapResult answer, string price)
    {
        s_Answer = answer;
        s_Price = price;
    }

    public static SkuInfo GetSkuInfo(string sku)
    {
        return new SkuInfo { numericPrice = s_Price, currency = "USD" };
    }

    public static void InAppPurchase(string sku)
    {
        purchaseFinishDelegate?.Invoke(sku, s_Answer);
    }
}
