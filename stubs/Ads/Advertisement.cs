// Stand-in for Unity Ads (UnityEngine.Advertisements): a plain stand-in of the ad service. It is ready
// once initialized and shows nothing; it only counts the ads it was asked to show.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public static class Advertisement
    {
        static bool initialized;
        /// <summary>How many ads Show was asked for (for tests).</summary>
        public static int shown;

        public static bool isShowing { get { return false; } }

        public static void Initialize(string gameId, bool testMode) { initialized = true; }

        public static bool IsReady() { return initialized; }

        public static void Show() { shown++; }

        internal static void Reset()
        {
            initialized = false;
            shown = 0;
        }
    }
}
