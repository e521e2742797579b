/*
 * On the owning client, restores a third of the bot's spawn health as negative damage to the bot
 * two levels up the hierarchy, and ends any running malfunction by zeroing its duration.
 */
using Assets.Scripts.General;
using UnityEngine;

public class SkillHeal : Photon.MonoBehaviour {
    private void Start() {
        if (photonView != null && photonView.isMine) {
            var botBehaviour = this.transform.parent.parent.GetComponent<BotBehaviour>();
            var healAmount = botBehaviour.Bot.Properties.Status.Properties.SpawnHealth / 3;
            botBehaviour.Bot.Properties.Status.TakeDamage((-1)*healAmount, photonView.viewID);

            if (botBehaviour.Bot.Properties.Malfunction != null) {
                botBehaviour.Bot.Properties.Malfunction.MalfunctionDuration = 0f;
            }
        }
    }
}
