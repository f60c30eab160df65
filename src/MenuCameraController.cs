using UnityEngine;

public class MenuCameraController : MonoBehaviour {

	Transform _Transform;

	public float _RotateSpeed;
	public float _Angle;

	void Start() {

		_Transform = transform;
		_Angle = 0;
	}

	void Update() {

		// The angle stops at 360 and does not wrap; the rotation itself is not applied here.
		_Angle += Time.deltaTime * _RotateSpeed;
		_Angle = Mathf.Clamp(_Angle, 0, 360);
	}
}
