/*
 * On Fire, spawns a pooled trail at the bullet's position and then moves it with the bullet every
 * frame. When the bullet is disabled, the trail goes back to the pooler and following stops.
 */
using UnityEngine;

public class BulletTrail : MonoBehaviour
{

	public string trailPrefab;
	GameObject _trail;
	bool _follow;

	public void Fire()
	{
		_trail = Singleton<ObjectPooler>.Instance.SpawnObject(trailPrefab, this.transform.position, Quaternion.identity);
		_follow = true;
	}

    void Update()
    {
        if (_trail != null && _follow)
            _trail.transform.position = this.transform.position;
    }

	void OnDisable()
	{
		if (_trail != null)
			Singleton<ObjectPooler>.Instance.DestroyObject(_trail, 2);
		
		_follow = false;
		_trail = null;
	}
}
