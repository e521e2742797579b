/*
 * When this client owns an object tagged "Bot" that collides with the water, the bot's status
 * Splash is called. Non-bot players always splash; bots splash only when a roll in [0,1] is at or
 * below ChanceOfBotDrowningOnCollision.
 */
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Bot;

using Assets.Scripts.Events;

public class DieByWater : Photon.MonoBehaviour {
	void OnCollisionEnter2D(Collision2D collision) {
		Debug.LogWarning("OnCollisionEnter2D water");
		var otherObj = collision.gameObject;
		if (otherObj.tag == "Bot") {
			// The isMine check means only the owning client applies the splash.
			if (Extensions.GetPhotonView(otherObj.gameObject).isMine) {
				var botObject = otherObj.gameObject;
				var botBehaviour = botObject.GetComponent<BotBehaviour>();
				if (botBehaviour != null && botBehaviour.Bot != null) {
					if (!botBehaviour.Bot.Properties.IsBot || (botBehaviour.Bot.Properties.IsBot && UnityEngine.Random.Range(0f, 1f) <= Settings.ChanceOfBotDrowningOnCollision)) {
						botBehaviour.Bot.Properties.Status.Splash();
					}
				}
			}
		}
	}
}
