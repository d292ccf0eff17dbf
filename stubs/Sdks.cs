// Stand-ins for the third-party SDKs the scripts call: analytics, interstitial ads, in-app billing,
// tweening, camera follow and scene fade. Called members only; services and drawing are not rebuilt.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameAnalyticsSDK
{
    public class GA_Resource
    {
        public enum GAResourceFlowType { GAResourceFlowTypeSource = 1, GAResourceFlowTypeSink = 2 }
    }

    /// <summary>The analytics service: logs each event with its values.</summary>
    public static class GameAnalytics
    {
        public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) =>
            Debug.Log("analytics: " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
    }
}

namespace UnityStandardAssets.Utility
{
    /// <summary>While enabled, the camera follows its target's position from above and behind.</summary>
    public class SmoothFollow : MonoBehaviour
    {
        public Transform target;

        void Update()
        {
            if (target != null) transform.position = target.position + new Vector3(0, 10, -10);
        }
    }
}

/// <summary>The ad service: no ad is shown, the request is logged.</summary>
public static class HZInterstitialAd
{
    public static void show(string tag) => Debug.Log("ads: interstitial shown (" + tag + ")");
}

/// <summary>The billing service: every purchase is refused, so no tickets come.</summary>
public static class GoogleIAB
{
    public static void purchaseProduct(string sku) => Debug.Log("billing: purchase of " + sku + " refused, not paid");
}

/// <summary>Drawing effects are not rebuilt: each tween is logged.</summary>
public static class iTween
{
    public static void ShakeScale(GameObject target, Vector3 amount, float time) => Debug.Log("tween: shake " + target.name + " " + amount);
    public static void ColorTo(GameObject target, Hashtable args) => Debug.Log("tween: colour " + target.name + " to " + args["color"]);
}

/// <summary>Loads the level through the engine stand-in; the fade is not drawn.</summary>
public static class AutoFade
{
    public static void LoadLevel(string level, float fadeOutTime, float fadeInTime, Color color) => SceneManager.LoadScene(level);
    public static void LoadLevel(int level, float fadeOutTime, float fadeInTime, Color color) => SceneManager.LoadScene(level);
}
