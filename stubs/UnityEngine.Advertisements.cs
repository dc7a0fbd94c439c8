// Stand-in for the Unity Ads service (UnityEngine.Advertisements): it shows no ad. It writes a line
// where an ad would play and reports each ad as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Show() => Show("video", new ShowOptions());

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[ad] " + placementId + " watched to the end");
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
