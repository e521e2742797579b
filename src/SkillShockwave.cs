/*
 * An expanding ring that pushes bots away from its caster, once for each bot. Start sets the
 * collider to its start radius, reads the owner's id and runs any SplashDamage component once.
 * Update grows the radius for one second and then lets the owner network-destroy the object, with
 * a master-client deadline as a backup.
 */
using Assets.Scripts.General;
using UnityEngine;
using System.Collections.Generic;

public class SkillShockwave : Photon.MonoBehaviour {
  
    private int _ownerPhotonViewId;
  
    private float startScale = 0.5f;
    private float endScale = 5f;
    private float startTime;
    private float timePassed;
    private float duration = 1f;

    private float _safetyTimeToLive = 10f;

    [SerializeField]
    private float _splashDamage;
    [SerializeField]
    private CircleCollider2D circleCollider;
    private bool triggered;
  
    private List<string> triggeredBots = new List<string>();
  
    private void Start() {
        startTime = Time.time;
        circleCollider.radius = startScale;

        object[] creationData = photonView.instantiationData;
        if (creationData.Length > 0) {
            _ownerPhotonViewId = (int)creationData[0];
        }
    
        var splashDamage = GetComponent<SplashDamage>();
        if (splashDamage != null) {
            splashDamage.Execute(_ownerPhotonViewId, _splashDamage);
        }

        // The safety deadline is duration + 1, which is 2 seconds after start.
        _safetyTimeToLive = duration + 1f;
    }

    private void Update() {
        timePassed = Time.time - startTime;

        if (timePassed < duration) {
            // The radius grows linearly from 0.5 to 5 over one second, reaching 2.75 at half a
            // second.
            circleCollider.radius = Mathf.Lerp(startScale, endScale, timePassed / duration);
        }

        if (timePassed >= duration && photonView != null && photonView.isMine) {
            PhotonNetwork.Destroy(this.gameObject);
        }

        if (Time.time >= startTime + _safetyTimeToLive && PhotonNetwork.isMasterClient) {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D coll) {
        if (coll.tag == "Bot" && coll.gameObject != null) {
            var targetBot = coll.gameObject.GetComponent<BotBehaviour>();
    
            // Only the client that owns a bot pushes it, and the bot this ring is parented under
            // is skipped. Bots are remembered by game object name, so each name is pushed once.
            if (targetBot != null && targetBot.photonView != null && targetBot.photonView.isMine && !this.transform.IsChildOf(coll.transform) && !triggeredBots.Contains(coll.gameObject.name)) {
                // The push points from the object two levels above the ring toward the bot, is
                // scaled to 10000, and is kept in the 2D plane.
                var direction = (coll.transform.position - this.transform.parent.parent.position).normalized * 10000;
                direction.z = 0;
                coll.GetComponent<Rigidbody2D>().AddForce(direction);

                triggeredBots.Add(coll.gameObject.name);
            }
        }
    }
}
