/*
 * Each LateUpdate copies the assigned camera's orthographic size, position and CC_AnalogTV enabled
 * state onto this object's camera. Because LateUpdate runs after Update, any movement of the
 * source this frame is already applied. _copyCamera must be assigned before Start, which reads its
 * CC_AnalogTV.
 */
using UnityEngine;

public class CopyCamera : MonoBehaviour {
	[SerializeField]
	UnityEngine.Camera _copyCamera;
	private Camera _camera;
	private CC_AnalogTV _copyAnalogTV;
	private CC_AnalogTV _analogTV;

	// Use this for initialization
	void Start() {
		_camera = GetComponent<Camera>();
		_analogTV = GetComponent<CC_AnalogTV>();
		_copyAnalogTV = _copyCamera.GetComponent<CC_AnalogTV>();
	}
	
	// Update is called once per frame
	void LateUpdate() {
		if (_camera != null && _copyCamera != null) {
			_camera.orthographicSize = _copyCamera.orthographicSize;
			_camera.transform.position = _copyCamera.transform.position;
			_analogTV.enabled = _copyAnalogTV.enabled ? true : false;
		}
	}
}
