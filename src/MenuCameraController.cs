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

		// The angle stops at 360 and does not wrap; the camera's yaw follows it, its pitch kept.
		_Angle += Time.deltaTime * _RotateSpeed;
		_Angle = Mathf.Clamp(_Angle, 0, 360);
		_Transform.rotation = Quaternion.Euler(_Transform.rotation.eulerAngles.x, _Angle, 0);
	}
}
