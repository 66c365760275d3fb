// Stand-in for Unity's ads service (UnityEngine.Advertisements): every placement is ready, and
// Show prints "ad: placement" and reports the result at once.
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
        /// <summary>
        /// How the next ads end; a test may pick another result.
        /// </summary>
        public static ShowResult Result = ShowResult.Finished;

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Engine.Events.Add("ad: " + placementId);
            showOptions.resultCallback?.Invoke(Result);
        }
    }
}
