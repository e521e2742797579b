/*
 * Finds the scene camera chosen by the Photon instantiation data and, on the owning client only,
 * centres that camera on this object every frame while keeping the camera's own z.
 * DisableCameraFollow turns following off for a given duration.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{

	GameObject _cameraGo;
	Camera _camera;

	public Camera FollowCamera
	{
		get{ return _camera;}
		set{_camera = value;}
	}

	void Start()
	{
		PhotonView photonView = PhotonView.Get(this);

		if (photonView == null || photonView.instantiationData == null)
			return;

		object[] instantiationData = photonView.instantiationData;

		int cameraPosition = 0;

		// Slot 5 picks the camera: a value of 1 finds "Camera1". Shorter data falls back to
		// "Camera0".
		if (instantiationData.Length > 5)
			cameraPosition = (int) instantiationData[5];

		_cameraGo = GameObject.Find("Camera" + cameraPosition);

		if (_cameraGo != null)
			_camera = _cameraGo.transform.Find("Main Camera").GetComponent<Camera>();
	}

	void Update ()
	{
		PhotonView photonView = PhotonView.Get(this);

		if (photonView != null && photonView.isMine && _camera != null)
			_camera.transform.position = new Vector3(
				transform.position.x,
				transform.position.y,
				_camera.transform.position.z
			);
	}

	public void DisableCameraFollow(float duration)
	{
		Invoke("RestartCameraFollow", duration);
		// Disabling the component stops Update, but the Invoke scheduled above still fires and
		// turns it back on.
		enabled = false;
	}

	private void RestartCameraFollow()
	{
		enabled = true;
	}
}
