// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): the members AdsManager calls. No ad
// service is reached: placements are ready from the frame after Initialize, and each show prints
// one line of what the player would see.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;

        /// <summary>
        /// Set only by tests: no placement is ever ready.
        /// </summary>
        public static bool noFill;

        public static void Initialize(string gameId)
        {
            Engine.Later(() => initialized = true);
        }

        public static bool IsReady()
        {
            return initialized && !noFill;
        }

        public static bool IsReady(string placementId)
        {
            return IsReady();
        }

        public static void Show()
        {
            if (IsReady())
            {
                Debug.Log("[Unity Ads] video shown");
            }
        }

        /// <summary>
        /// A ready video is watched to the end; resultCallback hears of it on the next frame.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            bool ready = IsReady();
            if (ready)
            {
                Debug.Log("[Unity Ads] rewarded video watched");
            }
            Engine.Later(() => showOptions.resultCallback?.Invoke(ready ? ShowResult.Finished : ShowResult.Failed));
        }

        internal static void Reset()
        {
            initialized = false;
            noFill = false;
        }
    }
}
