using UnityEngine;

/// <summary>
/// Destroys this object once the delay has passed since Start; a delay of 0 destroys it on the
/// first frame after Start.
/// </summary>
public class DestroyWithDelay : MonoBehaviour {
	public float delay;
	private float startTime;

	private void Start() {
		this.startTime = Time.time;
	}

	// Update is called once per frame
	private void Update() {
		if (Time.time > (this.startTime + this.delay)) {
			Destroy(base.gameObject);
		}
	}
}
