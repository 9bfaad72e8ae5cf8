// Stand-in of the Unity Ads service: it shows no ad, it only reports that a video ad was shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show(string placementId) => Debug.Log("Advertisement: " + placementId + " ad shown");
    }
}
