/*
 * Reuses GameObject instances per prefab name, so spawning and removal toggle active state instead
 * of creating and destroying objects. Reset registers prefabs from Resources and pre-creates a
 * batch of each. SpawnObject activates the first inactive instance and adds one more when all are
 * in use. DestroyObject deactivates an instance and parks it at the hide position, either at once
 * or after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectPooler : Singleton<ObjectPooler>
{
	/// <summary>
	/// An instance is free while activeSelf is false; nothing removes entries, so a list only
	/// grows.
	/// </summary>
	private Dictionary<string, List<GameObject>> _pools = new Dictionary<string, List<GameObject>>();

	/// <summary>
	/// Only names registered here can be instantiated. Reset uses Add, so a second Reset throws
	/// ArgumentException on the duplicate names.
	/// </summary>
	private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

	private Vector3 _hidePosition = new Vector3(10000f, 10000f, 0f);

	public void Initialize()
	{
	}

	public void Reset()
	{
		// Crosses the first three letters with all four, e.g. i=1, j=2 gives "Bullet-B-C": twelve
		// names, thirteen with the rocket.
		List<string> bulletNames = new List<string>();
		string[] teamLetters = new string[4] { "A", "B", "C", "D" };
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				string bulletName = "Bullet-" + teamLetters[i] + "-" + teamLetters[j];
				bulletNames.Add(bulletName);
			}
		}
		bulletNames.Add("Bullet-Rocket");
		GameObject[] sparkles = Resources.LoadAll<GameObject>("Particles/Sparkles");
		foreach (GameObject sparkle in sparkles)
		{
			_prefabs.Add(sparkle.name, sparkle);
			GrowPool(sparkle.name, 5);
		}
		GameObject[] trails = Resources.LoadAll<GameObject>("Particles/Trails");
		foreach (GameObject trail in trails)
		{
			_prefabs.Add(trail.name, trail);
			GrowPool(trail.name, 10);
		}
		foreach (string bulletName in bulletNames)
		{
			_prefabs.Add(bulletName, Resources.Load<GameObject>(bulletName));
			GrowPool(bulletName, 10);
		}
		string[] grenadeTeamLetters = new string[4] { "A", "B", "C", "D" };
		foreach (string teamLetter in grenadeTeamLetters)
		{
			string grenadeName = "Grenade-" + teamLetter;
			_prefabs.Add(grenadeName, Resources.Load<GameObject>(grenadeName));
			GrowPool(grenadeName, 10);
		}
		// Registered under the short name, not the Resources path.
		_prefabs.Add("Explosion Small", Resources.Load<GameObject>("Particles/Explosion Small"));
		GrowPool("Explosion Small", 5);
	}

	private GameObject GetPooledObject(string prefabName)
	{
		if (!_pools.ContainsKey(prefabName))
		{
			_pools.Add(prefabName, new List<GameObject>());
		}
		GameObject pooledObject = _pools[prefabName].Where((GameObject x) => !x.activeSelf).FirstOrDefault();
		// The pool grows by one instance per miss; an unregistered name logs an error and returns
		// null.
		if (pooledObject == null)
		{
			if (_prefabs.ContainsKey(prefabName))
			{
				pooledObject = Object.Instantiate(_prefabs[prefabName], _hidePosition, Quaternion.identity);
				pooledObject.SetActive(false);
				_pools[prefabName].Add(pooledObject);
			}
			else
			{
				Debug.LogError("Object prefab does not exist : " + prefabName);
			}
		}
		return pooledObject;
	}

	private void GrowPool(string prefabName, int amount)
	{
		if (!_pools.ContainsKey(prefabName))
		{
			_pools.Add(prefabName, new List<GameObject>());
		}
		for (int i = 0; i < amount; i++)
		{
			GameObject pooledObject = Object.Instantiate(_prefabs[prefabName], _hidePosition, Quaternion.identity);
			pooledObject.SetActive(false);
			_pools[prefabName].Add(pooledObject);
		}
	}

	/// <summary>
	/// The instance is placed before activation, so it is already in position when it becomes
	/// active.
	/// </summary>
	public GameObject SpawnObject(string prefabName, Vector3 position, Quaternion rotation)
	{
		GameObject pooledObject = GetPooledObject(prefabName);
		pooledObject.transform.position = position;
		pooledObject.transform.rotation = rotation;
		pooledObject.SetActive(true);
		return pooledObject;
	}

	/// <summary>
	/// With a positive delay, the coroutine later calls back with no delay.
	/// </summary>
	public void DestroyObject(GameObject poolObject, float delay = 0f)
	{
		if (poolObject == null)
		{
			return;
		}
		if (delay > 0f)
		{
			StartCoroutine(DelayDestroy(poolObject, delay));
			return;
		}
		poolObject.SetActive(false);
		poolObject.transform.position = _hidePosition;
		poolObject.transform.rotation = Quaternion.identity;
	}

	private IEnumerator DelayDestroy(GameObject poolObject, float delay)
	{
		yield return new WaitForSeconds(delay);
		DestroyObject(poolObject);
	}
}
