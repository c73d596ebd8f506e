using UnityEngine;
using Umeng;

/**
 * 友盟统计的DontDestroy
 */
public class UmengManager : MonoBehaviour {

	static UmengManager ins;

	// Use this for initialization
	void Awake () {
		// A reloaded scene's copy destroys itself, so each event is reported once.
		if (ins != null && ins != this) {
			Destroy(transform.gameObject);
			return;
		}
		ins = this;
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
