// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network; initialised at start-up as the
// project's Services setting does, every placement ready, Show logs and finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; } = true;

        public static bool IsReady(string placementId = null)
        {
            return isInitialized;
        }

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            if (!IsReady(placementId))
            {
                options?.resultCallback?.Invoke(ShowResult.Failed);
                return;
            }
            Engine.Out.WriteLine("[Unity Ads] showing " + (placementId ?? "video") + ": finished");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
