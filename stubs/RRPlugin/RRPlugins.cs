// Stand-in for the maker's native plugin, which wraps device and store services. Billing answers
// unpaid and the store never sends a product list; sign-in, alerts, review requests, the activity
// view and crash reporting log or keep what they were asked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RRPlugin
{
    public enum ePurchaseSuccessReason
    {
        Purchase,
        Restore
    }

    public class RRPlugins
    {
        private static RRPlugins instance;

        public RRIAP IAP { get; } = new RRIAP();
        public RRGameNetwork GameNetwork { get; } = new RRGameNetwork();
        public RRAlert Alert { get; } = new RRAlert();
        public RRMarketUserReview MarketUserReview { get; } = new RRMarketUserReview();
        public RRActivityView ActivityView { get; } = new RRActivityView();
        public string CrashReportingVersion { get; private set; }

        public static RRPlugins GetInstance()
        {
            if (instance == null)
                instance = new RRPlugins();
            return instance;
        }

        public void EnableUnityCrashReporting(string puid, string gameVersion, string deviceId)
        {
            CrashReportingVersion = gameVersion;
            Debug.Log("Crash reporting enabled: " + puid + " " + gameVersion + " " + deviceId);
        }

        internal static void Reset()
        {
            instance = null;
            RRIAP.Reset();
            RRGameNetwork.OnLoggedInEvent = null;
            PluginDatabase.Instance = new PluginDatabase();
            RRMediation.RRMediationController.IsFullVersion = false;
        }
    }

    /// <summary>
    /// Billing stand-in. Nothing is owned until a test's own call completes a purchase through
    /// TestPurchase; TestFail and TestCancel raise the other outcomes.
    /// </summary>
    public class RRIAP
    {
        public static event Action<string, int, ePurchaseSuccessReason> OnProductPurchasedEvent;
        public static event Action OnProductPurchasedFailEvent;
        public static event Action OnProductPurchasedCancelEvent;
        private static readonly HashSet<string> owned = new HashSet<string>();
        private bool initialized;

        public bool HasProductList { get { return false; } }
        public int ProductListRequests { get; private set; }

        public void Initialize()
        {
            initialized = true;
            Debug.Log("IAP initialized");
        }

        public bool HasInitialized()
        {
            return initialized;
        }

        public void SendProductListRequest()
        {
            ProductListRequests++;
        }

        public bool IsPurchased(string productKey)
        {
            return owned.Contains(productKey);
        }

        public static void TestPurchase(string productKey, int quantity, ePurchaseSuccessReason reason)
        {
            owned.Add(productKey);
            if (OnProductPurchasedEvent != null)
                OnProductPurchasedEvent(productKey, quantity, reason);
        }

        public static void TestFail()
        {
            if (OnProductPurchasedFailEvent != null)
                OnProductPurchasedFailEvent();
        }

        public static void TestCancel()
        {
            if (OnProductPurchasedCancelEvent != null)
                OnProductPurchasedCancelEvent();
        }

        internal static void Reset()
        {
            owned.Clear();
            OnProductPurchasedEvent = null;
            OnProductPurchasedFailEvent = null;
            OnProductPurchasedCancelEvent = null;
        }
    }

    /// <summary>Sign-in stand-in: Login signs in at once and raises OnLoggedInEvent.</summary>
    public class RRGameNetwork
    {
        public static Action OnLoggedInEvent;
        private bool signedIn;

        public bool IsAuthenticated()
        {
            return signedIn;
        }

        public void Login()
        {
            signedIn = true;
            Debug.Log("Game network: signed in");
            if (OnLoggedInEvent != null)
                OnLoggedInEvent();
        }

        public void ShowLeaderboard(string leaderboardId)
        {
            Debug.Log("Game network: showing leaderboard " + leaderboardId);
        }

        public void ResetAchievements()
        {
            Debug.Log("Game network: achievements reset");
        }
    }

    public class RRAlert
    {
        public void showAlertWithTitleMessageAndButton(string title, string message, string button)
        {
            Debug.Log("Alert: " + title + ": " + message + " [" + button + "]");
        }
    }

    public class RRMarketUserReview
    {
        public string AskedTitle { get; private set; }

        public void AskForUserReview(string title, string message, string url)
        {
            AskedTitle = title;
            Debug.Log("Review request: " + title + ": " + message);
        }
    }

    public class RRActivityView
    {
        public bool Enabled { get; private set; }

        public void SetActivityViewEnabled(bool enabled, int style)
        {
            Enabled = enabled;
        }
    }

    public static class RRSystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
    }

    public class ProductDefinition
    {
        public string ProductKey { get; internal set; }
    }

    public class PluginDatabase
    {
        public static PluginDatabase Instance { get; internal set; } = new PluginDatabase();

        /// <summary>Placeholder crash id; empty turns crash reporting off.</summary>
        public string UnityCrashPUID = "crash-id-placeholder";

        public ProductDefinition GetProductDefinition(IAPKeys.ProductKeys key)
        {
            return new ProductDefinition { ProductKey = "product." + key.ToString().ToLowerInvariant() };
        }
    }

    public static class RRUtils
    {
        /// <summary>Finds the named child (any depth when recursive) and sets it active or not.</summary>
        public static bool TrySetChildActive(GameObject parent, string childName, bool active, bool recursive)
        {
            foreach (Transform child in parent.transform)
            {
                if (child.name == childName)
                {
                    child.gameObject.SetActive(active);
                    return true;
                }
                if (recursive && TrySetChildActive(child.gameObject, childName, active, true))
                    return true;
            }
            return false;
        }
    }
}
