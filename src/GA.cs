/*
 * Wraps one persistent GoogleAnalyticsV4 component found on the same object. InitAnalytics sets
 * its tracking code and app details, initializes it, and schedules a first screen log one second
 * later. Until that log runs, LogScreenAnalytics only caches the latest name. The delayed log
 * sends that name or a Home default, and after it later calls log directly.
 */
using System;
using UnityEngine;

public class GA : MonoBehaviour
{
    public static GA Instance;
    private static GoogleAnalyticsV4 analytics;
    private delegate void OnInitAnalytics();
    private OnInitAnalytics onInitAnalytics;

    void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
        }
        else if (Instance != this)
        {
            // Destroy takes effect at the end of the frame, so a duplicate returns here and leaves
            // the static analytics to the kept instance.
            Destroy(this.gameObject);
            return;
        }
        onInitAnalytics = new OnInitAnalytics(OnListenerInitAnalytics);
        analytics = gameObject.transform.GetComponent<GoogleAnalyticsV4>();
    }

    void OnListenerInitAnalytics()
    {
        // Invoke finds the method by its name string, so renaming AutoLogAnalytics alone stops the
        // first log.
        this.Invoke("AutoLogAnalytics", 1f);
    }

    private void AutoLogAnalytics()
    {
        isFreeQueue = true;
        cacheLogScreens = string.IsNullOrEmpty(cacheLogScreens) ? "Home-" + Application.productName + "-" + Application.version : cacheLogScreens;
        analytics.LogScreen(cacheLogScreens);
    }

    public void InitAnalytics(string trackIDAnalytics)
    {
        try
        {
            analytics.androidTrackingCode = trackIDAnalytics;
            analytics.otherTrackingCode = trackIDAnalytics;
            analytics.productName = Application.productName;
            analytics.bundleIdentifier = Application.identifier;
            analytics.bundleVersion = Application.version;
            analytics.logLevel = GoogleAnalyticsV4.DebugMode.VERBOSE;
            analytics.InitAnalyticsV4();
            // Any exception above skips this, so isFreeQueue stays false and later screen names
            // are only cached.
            onInitAnalytics();
        }
        catch (Exception ex)
        {

        }
    }

    static string cacheLogScreens = string.Empty;
    static bool isFreeQueue = false;
    public static void LogScreenAnalytics(string name)
    {
        // For a null name, product Game and version 1.2, this gives Home-Game-1.2.
        name = (string.IsNullOrEmpty(name) ? "Home" : name) + "-" + Application.productName + "-" + Application.version;
        if (!isFreeQueue)
        {
            cacheLogScreens = name;
            return;
        }
        if (analytics != null)
        {
            analytics.LogScreen(name);
        }
    }


}
