/*
 * Moves its bot to a random point on the map. On the owner, Awake plays the particles, and 0.3
 * seconds later WaitForTransport deactivates the bot two levels up the hierarchy and starts the
 * Translate coroutine. On arrival the bot is reactivated, EmitParticles runs on all clients at the
 * new spot, and the object is destroyed a second later. Update also destroys it after 5 seconds on
 * the owner and after 10 seconds on the master client.
 */
using Assets.Scripts.General;
using UnityEngine;
using System.Collections;

public class SkillTeleport : Photon.MonoBehaviour {

    private BotBehaviour _botBehaviour;

    [SerializeField]
    private ParticleSystem _particleSystem;

    [SerializeField]
    private AudioSource _audioSource;
  
    private float _teleportDuration = 1.5f;
    private float smoothing = 5;
    private float startTime;
    private float timePassed;
    private float duration = 5f;
    private float _safetyTimeToLive = 10f;
    
    private void Awake() {
        startTime = Time.time;
    
        if (photonView != null && photonView.isMine) {
            if (_particleSystem != null) {
                _particleSystem.Play();
            }
      
            Invoke("WaitForTransport", 0.3f);
        }
    }
  
    private void Update() {
        timePassed = Time.time - startTime;
    
        if (timePassed >= duration && photonView != null && photonView.isMine) {
            DestroyObject();
        }
    
        if (Time.time >= startTime + _safetyTimeToLive && PhotonNetwork.isMasterClient) {
            PhotonNetwork.Destroy(gameObject);
        }
    }
    
    private void WaitForTransport() {
        if (photonView != null && photonView.isMine) {
            _botBehaviour = this.transform.parent.parent.GetComponent<BotBehaviour>();
            if (_botBehaviour != null) {
                _botBehaviour.Bot.SetActive(false);
            }
            StartTransport();
        }
    }
  
    private void StartTransport() {
        if (_botBehaviour == null) { return; }
        
    
        var mapPoint = MapManager.Instance.GetRandomPointOnMap();

        // The target takes x and y from the map point and uses 5000 for z.
        StartCoroutine(Translate(_botBehaviour.gameObject, new Vector3(mapPoint.x, mapPoint.y, 5000)));
    }
  
    IEnumerator Translate(GameObject mover, Vector3 target) {
        while (Vector3.Distance(mover.transform.position, target) > 0.1f) {
            // Each frame covers smoothing times deltaTime of the remaining distance, about 8% at
            // 60 frames per second. The bot eases in, and the loop ends once it is within 0.1
            // units.
            mover.transform.position = Vector3.Lerp(mover.transform.position, target, smoothing * Time.deltaTime);
            yield return null;
        }
    
        _botBehaviour.Bot.SetActive(true);

        if (_particleSystem != null) {
            this.transform.position = mover.transform.position;
            photonView.RPC("EmitParticles", PhotonTargets.All);
        }
    
        Invoke("DestroyObject", 1f);
    }

    [RPC]
    public void EmitParticles() {
        // Stopping first makes the system restart from the beginning even when it is already
        // playing.
        _particleSystem.Stop();
        _particleSystem.Play();
        _audioSource.Play();
    }

    private void DestroyObject() {
        if (photonView != null && photonView.isMine) {
            PhotonNetwork.Destroy(gameObject);
        }
    }
}
