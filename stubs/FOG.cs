// Stand-in for the games portal's SDK: opening one of its addresses goes through the engine's
// OpenURL, which prints it.
using UnityEngine;

namespace FOG {
	public static class API {
		public static void GoToURL(string url) {
			Application.OpenURL(url);
		}
	}
}
