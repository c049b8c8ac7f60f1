/*
 * Forwards screen views and events to a Java analytics object, which Awake creates on Android from
 * the current activity and trackId; on other platforms each call does nothing.
 */
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour {
	public string trackId;
	/// <summary>
	/// Static and shared, so View and Event depend on Awake having run on Android first.
	/// </summary>
	private static AndroidJavaObject analyticsObj;
	
	void Awake() {
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			analyticsObj = new AndroidJavaObject("com.mivetec.googleanalytics.Analytics", jo, trackId);
		}
	}
	
	public static void View(string view) {
		if (Application.platform == RuntimePlatform.Android) {
			analyticsObj.Call("View", view);
		}
	}
	
	public static void Event(string category, string action, string label, int value = 0) {
		if (Application.platform == RuntimePlatform.Android) {
			// value is widened to long before it crosses to Java.
			analyticsObj.Call("Event", category, action, label, (long)value);
		}
	}
}
