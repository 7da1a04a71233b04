// Stand-in for Unity Ads (UnityEngine.Advertisements): always ready, shows nothing and reports
// ShowResult.Skipped. Leaves out the ad network, placements and any display.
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
        public static bool IsReady(string placementId = null) => true;

        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            StandIn.Emit("ad: Skipped");
            showOptions?.resultCallback?.Invoke(ShowResult.Skipped);
        }
    }
}
