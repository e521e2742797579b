/*
 * When enabled, the camera of each local player (or its parent) is shaken if the main camera is
 * within 15 units of the explosion. The amplitude is (15 - d) × 0.03 × multiplyer, so d = 5 gives
 * 0.3 on x and y for duration seconds.
 */
using Assets.Scripts.General;
using UnityEngine;

public class Explosion : MonoBehaviour {

	public float multiplyer = 1;
	public float duration = 1.6f;

	void OnEnable() {
		if (GameManager.Instance != null && GameManager.Instance.LocalActualPlayers != null) {
			foreach (var localplayer in GameManager.Instance.LocalActualPlayers) {
				var cam = localplayer.Value.BotBehaviour.Camera.gameObject;
				if (cam.transform.parent != null) {
					cam = cam.transform.parent.gameObject;
				}
				var dis = Vector2.Distance(Camera.main.transform.position, transform.position);
				if (dis < 15) {
					dis = (15 - dis) * 0.03f * multiplyer;
					iTween.ShakePosition(cam, new UnityEngine.Vector3(dis, dis, 0), duration);
				}
			}
		}
	}
}
