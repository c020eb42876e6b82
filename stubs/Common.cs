// Stand-in for the maker's ad and platform SDK (namespace Common): a banner flag, and platform
// actions written to the log.
using UnityEngine;

namespace Common
{
    public enum AdsPosition
    {
        Bottom,
    }

    public static class WJUtils
    {
        private static bool s_AdsVisible;

        public static void ShowBanner(AdsPosition position)
        {
            s_AdsVisible = true;
            Debug.Log("Banner shown: " + position);
        }

        public static bool IsAdsVisible() { return s_AdsVisible; }
        public static void HideAds() { s_AdsVisible = false; }

        public static void RemoveAds()
        {
            s_AdsVisible = false;
            Debug.Log("Banner removed");
        }

        public static void CallAction_Void(int action, string param)
        {
            Debug.Log("Platform action " + action + " " + param);
        }
    }

    public static class WJSound2D
    {
        public static void StopAllEffect() { }
    }
}
