using UnityEngine;
using Umeng;

/**
 * 友盟统计的DontDestroy
 */
public class UmengManager : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Kept across scene loads so that pause, resume and quit still reach Analytics.
		DontDestroyOnLoad(transform.gameObject);
	}

	void OnApplicationPause(bool isPause) {
		if (isPause) {
			Analytics.onPause ();
		} else {
			Analytics.onResume ();
		}
	}

	void OnApplicationQuit() {
		Analytics.onKillProcess ();
	}

}
