// Plain stand-in for the Google Analytics plug-in's component. No analytics service is rebuilt:
// each call logs one line with the tracking code or the screen name.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public enum DebugMode
    {
        VERBOSE
    }

    public string androidTrackingCode;
    public string otherTrackingCode;
    public string productName;
    public string bundleIdentifier;
    public string bundleVersion;
    public DebugMode logLevel;

    public void InitAnalyticsV4()
    {
        Debug.Log("Analytics: init " + androidTrackingCode);
    }

    public void LogScreen(string title)
    {
        Debug.Log("Analytics: screen " + title);
    }
}
