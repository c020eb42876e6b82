using UnityEngine;

/// <summary>
/// The player's saved data, kept in PlayerPrefs.
/// </summary>
public static class GameData
{
    private const string LEVEL_DATA_KEY = "PlayerLevelData";
    private const string NO_ADS_KEY = "NoAds";
    private const string COIN_KEY = "Coin";

    public static string GetLevelData()
    {
        return PlayerPrefs.GetString(LEVEL_DATA_KEY, string.Empty);
    }

    public static void SetLevelData(string json)
    {
        PlayerPrefs.SetString(LEVEL_DATA_KEY, json);
        PlayerPrefs.Save();
    }

    public static bool GetNoAds()
    {
        return PlayerPrefs.GetInt(NO_ADS_KEY, 0) == 1;
    }

    public static void SetNoAds(bool noAds)
    {
        PlayerPrefs.SetInt(NO_ADS_KEY, noAds ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static int GetCoin()
    {
        return PlayerPrefs.GetInt(COIN_KEY, 0);
    }

    /// <summary>
    /// Adds coins. The position is where a coin effect would start; isSave writes PlayerPrefs at
    /// once.
    /// </summary>
    public static void SetCoin(int add, Vector3? effectPos, bool isSave)
    {
        PlayerPrefs.SetInt(COIN_KEY, GetCoin() + add);
        if (isSave)
        {
            PlayerPrefs.Save();
        }
    }
}
