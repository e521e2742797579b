/*
 * Plays the particle system each time the pooled object is enabled, stops it on disable, and
 * returns the object to the pool after a timeout.
 */
using UnityEngine;

public class ObjectPoolParticle : MonoBehaviour
{
    public float destroyAfterSeconds;
    private float startTime;

    private ParticleSystem _particleSystem;

    void Awake() {	
        _particleSystem = GetComponent<ParticleSystem>();
    }

    void OnEnable ()
    {
		startTime = Time.time;
        _particleSystem.Play();

    }

	void Update () {
		// A zero or negative destroyAfterSeconds turns the timeout off.
		if (Time.time > startTime+destroyAfterSeconds && gameObject.activeSelf && destroyAfterSeconds > 0) {
			ObjectPooler.Instance.DestroyObject (gameObject, 0);

		}
	}

	void OnDisable ()
    {
		_particleSystem.Stop();

	}
}
