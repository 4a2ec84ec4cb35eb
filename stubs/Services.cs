// Stand-ins for the sign-in and ad services: Unity's Social API, Unity Ads and Prime31's AdMob
// plug-in. No service is reached: each call prints one line, sign-in calls back false and no ad
// can be shown.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("Social.ReportScore " + score + " " + board);
            callback(false);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("Social.ReportProgress " + achievementID + " " + progress);
            callback(false);
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // What a shown ad answers. Only a test's own call sets another.
        public static ShowResult result = ShowResult.Failed;

        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            Console.WriteLine("Advertisement.Show " + placementId);
            showOptions?.resultCallback(result);
        }
    }
}

namespace Prime31
{
    public static class AdMobAndroid
    {
        public static bool isInterstitialReady()
        {
            Console.WriteLine("AdMobAndroid.isInterstitialReady");
            return false;
        }

        public static void requestInterstitial(string adUnitId) => Console.WriteLine("AdMobAndroid.requestInterstitial " + adUnitId);

        public static void displayInterstitial() => Console.WriteLine("AdMobAndroid.displayInterstitial");
    }
}
