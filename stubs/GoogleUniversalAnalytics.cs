// Stand-in for the Google Universal Analytics plug-in: a hit is built from the calls made on it, in
// the measurement protocol's field names. The analytics server can't be had, so sendHit prints it.
using System.Collections.Generic;
using UnityEngine;

public class GoogleUniversalAnalytics {

	public enum HitType { Event, Screenview }

	List<string> _Fields = new List<string>();

	public void beginHit(HitType hitType) {
		_Fields.Clear();
		_Fields.Add("t=" + hitType.ToString().ToLower());
	}

	public void addEventCategory(string category) {
		_Fields.Add("ec=" + category);
	}

	public void addScreenName(string screenName) {
		_Fields.Add("cd=" + screenName);
	}

	public void addSessionControl(bool start) {
		_Fields.Add("sc=" + (start ? "start" : "end"));
	}

	public void sendHit() {
		Debug.Log("analytics hit " + string.Join("&", _Fields));
	}
}
