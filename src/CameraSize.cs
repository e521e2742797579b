/*
 * Sets the orthographic camera size from a zoom level. zoom is the requested level, which ZoomIn
 * and ZoomOut change by 1 while it is below zoomMax or above zoomMin. targetZoom is the level on
 * screen, which Update steps toward zoom by 0.05 per frame. Screens larger than 1920x1200 start at
 * 4 with range 3..6, and the Intro level starts at 2.
 */
using UnityEngine;
using System.Linq;

public class CameraSize : MonoBehaviour
{
	Camera _camera;
	float zoom = 3;
	float targetZoom = 3;
	int zoomMax = 5;
	int zoomMin = 2;

	public float Zoom{
		get { return zoom; }
		set { zoom = value; }
	}

	void Start ()
	{
		_camera = GetComponent<Camera>();

		if (Screen.height > 1200 && Screen.width > 1920)
		{
			zoom = 4;
			targetZoom = 4;

			zoomMax = 6;
			zoomMin = 3;
		}

		if (Application.loadedLevelName == "Intro") {
			zoom = 2;

			targetZoom = 2;
		}

		SetZoom ();
	}

	void SetZoom()
	{
		float targetHeight = Screen.height;
		float targetWidth = Screen.width;

		// Reduces to Screen.height / (32 * targetZoom): at 1080 pixels high and zoom 3 that gives
		// 11.25.
		_camera.orthographicSize = targetWidth / ((targetWidth / targetHeight) * 2 * (16 * targetZoom));
	}
	
	void Update()
	{
		if (zoom != targetZoom) {
			if (Mathf.Abs(zoom - targetZoom) < .05f)
				targetZoom = zoom;
			else {
				if (targetZoom < zoom)
					targetZoom+=.05f;
				if (targetZoom > zoom)
					targetZoom-=.05f;
			}

			SetZoom();
		}
	}

	public void ZoomIn()
	{
		if (zoom < zoomMax)
			zoom += 1;

		SetZoom ();
	}

	public void ZoomOut()
	{
		if (zoom > zoomMin)
			zoom -= 1;

		SetZoom ();
	}
}
