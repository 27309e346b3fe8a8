// Stand-in for Unity Ads (UnityEngine.Advertisements): a rewarded video is always ready and plays to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId = null) { return true; }

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            Debug.Log("Advertisement.Show " + placementId);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
