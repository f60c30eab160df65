using UnityEngine;

/// <summary>
/// The game's analytics: one tracker shared by every scene.
/// </summary>
public static class Analytics {

	public static GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();

	/// <summary>
	/// Sends a screen-view hit for the named screen.
	/// </summary>
	public static void changeScreen(string screen) {
		gua.beginHit(GoogleUniversalAnalytics.HitType.Screenview);
		gua.addScreenName(screen);
		gua.sendHit();
	}
}
