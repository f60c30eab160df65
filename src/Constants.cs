using UnityEngine;
/// <summary>
/// Settings are static, so they are shared by every instance and are not reset when a scene loads.
/// </summary>
public class Constants : MonoBehaviour {

	public static string		defaultURL   = "http://www.games-portal.example/tag/unity";
	public static string		rateURL   = "http://www.games-portal.example/tag/unity";
	public static int			courseCount;
	public static bool			returnToMenu = true;
	public static Texture2D		adImage;
	public static string		adURL;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
