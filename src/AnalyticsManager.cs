using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages event logging using Flurry Analytics.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    private const string API_Key_Android = "YOUR_FLURRY_ANDROID_API_KEY";
    private const string API_Key_iOS = "YOUR_FLURRY_IOS_API_KEY";
    private const string API_Key_Web = "YOUR_FLURRY_WEB_API_KEY";
    public static AnalyticsManager instance;

    int exceptionCount;

    private void Awake()
    {
        Application.RegisterLogCallback(HandleException);
        instance = this;
#if WEB
        Debug.Log("AnalyticsManager->FlurryWeb.onStartSession");
        FlurryWeb.onStartSession(API_Key_Web);
#elif UNITY_ANDROID
        Debug.Log("AnalyticsManager->FlurryAndroid.onStartSession");
        FlurryAndroid.onStartSession(API_Key_Android, false, false);
#else
        Debug.Log("AnalyticsManager->FlurryiOS.onStartSession");
        FlurryiOS.onStartSession(API_Key_iOS, false);
#endif
    }

    /// <summary>
    /// Log an event just occurred.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    public static void logEvent(string eventName)
    {
        Debug.Log("AnalyticsManager->" + eventName);
#if WEB
        FlurryWeb.logEvent(eventName);
#elif UNITY_ANDROID
        FlurryAndroid.logEvent(eventName);
#else
        FlurryiOS.logEvent(eventName);
#endif
    }

    /// <summary>
    /// Log an event just occurred.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    /// <param name="isTimed">If set to <c>true</c>, the event will be timed.</param>
    public static void logEvent(string eventName, bool isTimed)
    {
        Debug.Log("AnalyticsManager->" + eventName);
#if WEB
        FlurryWeb.logEvent(eventName, isTimed);
#elif UNITY_ANDROID
        FlurryAndroid.logEvent(eventName, isTimed);
#else
        FlurryiOS.logEvent(eventName, isTimed);
#endif
    }

    /// <summary>
    /// Log an event with parameters just occurred.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    /// <param name="parameters">Parameters.</param>
    public static void logEvent(string eventName, Dictionary<string, string> parameters)
    {
        Debug.Log("AnalyticsManager->" + eventName);
#if WEB
        FlurryWeb.logEvent(eventName, parameters);
#elif UNITY_ANDROID
        FlurryAndroid.logEvent(eventName, parameters);
#else
        FlurryiOS.logEvent(eventName, parameters);
#endif
    }

    /// <summary>
    /// Log an event with parameters just occurred.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    /// <param name="parameters">Parameters.</param>
    /// <param name="isTimed">If set to <c>true</c>, the event will be timed.</param>
    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        Debug.Log("AnalyticsManager->" + eventName);
#if WEB
        FlurryWeb.logEvent(eventName, parameters, isTimed);
#elif UNITY_ANDROID
        FlurryAndroid.logEvent(eventName, parameters, isTimed);
#else
        FlurryiOS.logEvent(eventName, parameters, isTimed);
#endif
    }

    /// <summary>
    /// Handle an exception reported through the log.
    /// Must be hooked up to "Application.RegisterLogCallback(HandleException);".
    /// </summary>
    /// <param name="condition">Condition.</param>
    /// <param name="stackTrace">Stack trace.</param>
    /// <param name="type">Type.</param>
    void HandleException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            exceptionCount++;
#if WEB
            FlurryWeb.onError(type.ToString(), condition, stackTrace);
#elif UNITY_ANDROID
            FlurryAndroid.onError(type.ToString(), condition, stackTrace);
#else
            FlurryiOS.onError(type.ToString(), condition, stackTrace);
#endif
        }
    }
}
