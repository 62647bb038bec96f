using System;
using System.Collections.Generic;
using UnityEngine;
 
/// <summary>
/// Singleton wrapper for com.flurry.android.FlurryAgent plugin
/// Use the singleton as follows:
/// 
/// e.g.
/// FlurryAgent.Instance.onError("error_id", "message", "error_class");
/// 
/// </summary>
public class FlurryAgent : IDisposable
{
    AndroidJavaClass cls_FlurryAgent;
 
    /// <summary>
    /// Initialize the singleton
    /// </summary>
    public static FlurryAgent Instance
    {
        get
        {
            // Lazy creation with no locking, so this is meant to be reached from a single thread.
            if (_instance == null)
                _instance = new FlurryAgent();
            return _instance;
        }
    }
    static FlurryAgent _instance = null;
 
    public FlurryAgent()
    {
        // Returning early leaves cls_FlurryAgent null on this extra object, so calling any wrapper
        // on it throws. Only Instance should be used.
        if (_instance != null)
        {
            Debug.LogError("Dont instantiate a singleton more than once!");
            return;
        }
 
        cls_FlurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
    }
 
    /// <summary>
    ///  Wrap FlurryAgent.onStartSession()
    /// </summary>
    /// <param name="apiKey"></param>
    public void onStartSession(string apiKey)
    {
        // The native onStartSession and onEndSession take the current activity as their context,
        // so it is fetched from UnityPlayer on every call.
        using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                cls_FlurryAgent.CallStatic("onStartSession", activity, apiKey);
            }
        }
    }
 
 
    /// <summary>
    ///  Wrap FlurryAgent.onEndSession()
    /// </summary>
    public void onEndSession()
    {
        using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                cls_FlurryAgent.CallStatic("onEndSession", activity);
            }
        }
    }
 
 
    /// <summary>
    /// Wrap FlurryAgent.setContinueSessionMillis()
    /// </summary>
    /// <param name='milliseconds'></param>
    public void setContinueSessionMillis(long milliseconds)
    {
        // The value is passed as a Java long, matching the native signature.
        cls_FlurryAgent.CallStatic("setContinueSessionMillis", milliseconds);
    }
 
    /// <summary>
    /// Wrap FlurryAgent.onError()
    /// </summary>
    /// <param name='errorId'></param>
    /// <param name='message'></param>
    /// <param name='errorClass'></param>
    public void onError(string errorId, string message, string errorClass)
    {
        cls_FlurryAgent.CallStatic("onError", errorId, message, errorClass);
    }
 
    /// <summary>
    /// Wrap FlurryAgent.onPageView()
    /// </summary>
    public void onPageView()
    {
        cls_FlurryAgent.CallStatic("onPageView");
    }
 
 
    /// <summary>
    /// Wrap FlurryAgent.setLogEnabled()
    /// </summary>
    /// <param name='enabled'></param>
    public void setLogEnabled(bool enabled)
    {
        cls_FlurryAgent.CallStatic("setLogEnabled", enabled);
    }
 
 
    /// <summary>
    /// Wrap FlurryAgent.setUserID()
    /// </summary>
    /// <param name='userId'></param>
    public void setUserID(string userId)
    {
        cls_FlurryAgent.CallStatic("setUserID", userId);
    }
 
 
    /// <summary>
    /// Wrap FlurryAgent.setAge()
    /// </summary>
    /// <param name='age'></param>
    public void setAge(int age)
    {
        cls_FlurryAgent.CallStatic("setAge", age);
    }
 
 
    /// <summary>
    /// Wrap FlurryAgent.setReportLocation()
    /// </summary>
    /// <param name='reportLocation'></param>
    public void setReportLocation(bool reportLocation)
    {
        cls_FlurryAgent.CallStatic("setReportLocation", reportLocation);
    }
 
    
    /// <summary>
    /// Wrap FlurryAgent.logEvent()
    /// </summary>
    /// <param name='eventId'></param>
    public void logEvent(string eventId)
    {
        cls_FlurryAgent.CallStatic("logEvent", eventId);
    }
    
    
    /// <summary>
    /// Wrap FlurryAgent.logEvent().
    /// The Java map object is created from the C# parameters!
    /// </summary>
    /// <param name='eventId'></param>
    /// <param name='parameters'></param>
    public void logEvent(string eventId, Dictionary<string,string> parameters) // String eventId, Map<String, String> parameters
    {
        using(AndroidJavaObject javaMap = new AndroidJavaObject("java.util.HashMap"))
        {
            // The method id is looked up once per call and reused for every put in the loop below.
            IntPtr methodPut = AndroidJNIHelper.GetMethodID(javaMap.GetRawClass(), "put",
                                                            "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
 
            // One argument array is reused for every pair, so each JNI array is built from the
            // current key and value.
            object[] args = new object[2];
            foreach(KeyValuePair<string,string> kvp in parameters)
            {
                // Keys and values are wrapped as java.lang.String objects so put receives real
                // Java objects. Each is disposed once its put returns, and the map keeps its own
                // reference.
                using(AndroidJavaObject k = new AndroidJavaObject("java.lang.String", kvp.Key))
                {
                    using(AndroidJavaObject v = new AndroidJavaObject("java.lang.String", kvp.Value))
                    {
                        args[0] = k;
                        args[1] = v;
                        // The return value of put is the previous mapping, and it is ignored.
                        AndroidJNI.CallObjectMethod(javaMap.GetRawObject(), 
                                                    methodPut, 
                                                    AndroidJNIHelper.CreateJNIArgArray(args));
                    }
                }
            }
 
            // The map is only filled in at this point and is released when the using block ends.
            cls_FlurryAgent.CallStatic("logEvent", eventId, javaMap);
        }
    }
 
 
 
    public void Dispose()
    {
        // Releases the Java class reference. The static _instance is not cleared, so Instance
        // keeps returning the disposed object.
        cls_FlurryAgent.Dispose();
    }
}
