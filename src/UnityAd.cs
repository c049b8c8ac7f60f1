/*
 * Initializes Unity Ads with the Android id and debug flag where ads are supported, and shows the
 * configured placement when it is ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;


public class UnityAd : MonoBehaviour {
	public static UnityAd self;

	public string id_ios;
	public string id_android;

	public bool debug;
	public string placementId;
	
	void Awake() {
		self = this;
		if (Advertisement.isSupported) {
			Advertisement.allowPrecache = true;
			Advertisement.Initialize(id_android, debug);
		} else {
			Debug.Log("Platform not supported");
		}
	}
	
	public bool isAvailable() {
		Debug.Log(Advertisement.isReady(null));
		// An empty placementId stands for the default placement and is passed as null.
		return Advertisement.isReady(placementId == string.Empty ? null : placementId);
	}
	
	/// <summary>
	/// Does nothing when no ad is ready, and then callback is not called; once an ad is shown,
	/// callback runs whatever the result.
	/// </summary>
	public void Show(System.Action callback = null) {
		if (Advertisement.isReady(placementId == string.Empty ? null : placementId)) {
			Advertisement.Show(placementId == string.Empty ? null : placementId, new ShowOptions {
				pause = true,
				resultCallback = (ShowResult result) => {
					Debug.Log(result.ToString());
					if (callback!=null) {
						callback();
					}
				}
			});
		}
	}
}
