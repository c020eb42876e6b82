using System;

/// <summary>
/// The shop's goods: the store's product id and the coins each one gives.
/// </summary>
public class StoreTemplate
{
    public string key;
    public string IapId;
    public int GetCoin;

    private static readonly StoreTemplate[] Table =
    {
        new StoreTemplate { key = "NoAds", IapId = "noads", GetCoin = 0 },
        new StoreTemplate { key = "Lucky Bundle", IapId = "luckybundle", GetCoin = 500 },
        new StoreTemplate { key = "VIP", IapId = "vip", GetCoin = 0 },
        new StoreTemplate { key = "Coins", IapId = "coins1000", GetCoin = 1000 },
    };

    public static StoreTemplate Tem(string key)
    {
        return Array.Find(Table, x => x.key == key);
    }
}
