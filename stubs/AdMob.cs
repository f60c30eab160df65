// Stand-in for the AdMob plug-in. The ad service is not rebuilt and there is no network: an
// interstitial "loads" at once, and showing one raises the events an ad nobody watches would raise.
// Each step prints what happened.
using System;
using UnityEngine;

public static class AdmobAdAgent {
	public static event Action OnAdShown, OnPresentScreenInterstitial, OnDismissScreenInterstitial, OnReceiveAdInterstitial;
	public static event Action<string> OnFailedToReceiveAdInterstitial;

	internal static void Loaded() {
		OnReceiveAdInterstitial?.Invoke();
	}

	internal static void Shown() {
		OnAdShown?.Invoke();
		OnPresentScreenInterstitial?.Invoke();
		OnDismissScreenInterstitial?.Invoke();
	}

	internal static void Failed(string error) {
		OnFailedToReceiveAdInterstitial?.Invoke(error);
	}
}

public class AdmobAd {

	static AdmobAd _Instance = new AdmobAd();

	/// <summary>
	/// Whether an interstitial is loaded and waiting to be shown.
	/// </summary>
	public bool Loaded;

	public static AdmobAd Instance() => _Instance;

	public void LoadInterstitialAd(bool isTesting) {
		Debug.Log("AdMob: interstitial loaded");
		Loaded = true;
		AdmobAdAgent.Loaded();
	}

	public void ShowInterstitialAd() {
		if(!Loaded) {
			Debug.Log("AdMob: no interstitial to show");
			AdmobAdAgent.Failed("no interstitial loaded");
			return;
		}
		Debug.Log("AdMob: interstitial shown and dismissed");
		Loaded = false;
		AdmobAdAgent.Shown();
	}
}
