// Stand-in for the AdMob ads plugin, which can't run here (no device, no ad network). It shows no
// adverts: it keeps what the game asked for as plain public state and logs each call.
using System;
using UnityEngine;

public class AdmobAd {
	public enum BannerAdType { SmartBanner }
	public enum AdLayout { CENTER_TOP, CENTER_BOTTOM }

	static AdmobAd instance;

	public static AdmobAd Instance() {
		if (instance == null) instance = new AdmobAd();
		return instance;
	}

	public bool enabled = true;
	public bool bannerLoaded = false;
	public bool bannerShown = false;
	public AdLayout bannerLayout = AdLayout.CENTER_TOP;
	public bool interstitialLoaded = false;

	public void EnableAd() {
		enabled = true;
		Debug.Log("AdmobAd: ads enabled");
	}

	public void DisableAd() {
		enabled = false;
		Debug.Log("AdmobAd: ads disabled");
	}

	public void LoadBannerAd(BannerAdType type, AdLayout layout) {
		if (!enabled) { Debug.Log("AdmobAd: ads disabled, banner not loaded"); return; }
		bannerLayout = layout;
		bannerLoaded = true;
		Debug.Log("AdmobAd: banner loaded, " + type + " at " + layout);
	}

	public void ShowBannerAd() {
		if (!enabled || !bannerLoaded) { Debug.Log("AdmobAd: no banner shown (enabled " + enabled + ", loaded " + bannerLoaded + ")"); return; }
		bannerShown = true;
		Debug.Log("AdmobAd: banner shown at " + bannerLayout);
		AdmobAdAgent.raiseAdShown();
	}

	public void HideBannerAd() {
		bannerShown = false;
		Debug.Log("AdmobAd: banner hidden");
	}

	public void LoadInterstitialAd(bool flag) {
		if (!enabled) { Debug.Log("AdmobAd: ads disabled, interstitial not loaded"); return; }
		interstitialLoaded = true;
		Debug.Log("AdmobAd: interstitial loaded (" + flag + ")");
	}
}

public class AdmobAdAgent {
	public static event Action OnAdShown;

	internal static void raiseAdShown() {
		if (OnAdShown != null) OnAdShown();
	}
}
