// Stand-in for the NGUI plug-in's widgets: labels, buttons, the slider and the centring list hold
// the values they are given. There is no screen to draw them on; the start's "look" prints them.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UIButton : MonoBehaviour {
	public string normalSprite, pressedSprite;
}

public class UISlider : MonoBehaviour {
	public float value;
}

/// <summary>
/// A list whose centred child is the one last swiped to.
/// </summary>
public class UICenterOnChild : MonoBehaviour {

	public GameObject centeredObject;

	public void CenterOn(Transform target) {
		centeredObject = target.gameObject;
	}
}
