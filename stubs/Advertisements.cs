// Stand-in for the Unity Ads service, not the service itself: no video is shown, and Show answers
// at once with the result that a test has set, Finished (a video watched to the end) otherwise.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;
        // Only a test sets this.
        public static ShowResult result = ShowResult.Finished;

        public static void Initialize(string gameId) => initialized = true;
        public static bool IsReady(string placementId) => initialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("(ad: " + placementId + ")");
            showOptions.resultCallback(result);
        }
    }
}
