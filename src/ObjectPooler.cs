using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pools of inactive instances are keyed by prefab name. Inactive objects are parked far off-screen
/// at _hidePosition.
/// </summary>
public class ObjectPooler : Singleton<ObjectPooler>
{
	private Dictionary<string, List<GameObject>> _pools = new Dictionary<string, List<GameObject>>();

	private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

	private Vector3 _hidePosition = new Vector3(10000f, 10000f, 0f);

	public void Initialize()
	{
	}

	/// <summary>
	/// Reset uses Dictionary.Add, so a second call throws on duplicate prefab names. It must also
	/// run before any SpawnObject call for these names.
	/// </summary>
	public void Reset()
	{
		List<string> list = new List<string>();
		string[] array = new string[4] { "A", "B", "C", "D" };
		for (int i = 0; i < 4; i++)
		{
			// Only the first three letters are used for the second part of the name, giving
			// Bullet-A-A up to Bullet-D-C, which is 12 names.
			for (int j = 0; j < 3; j++)
			{
				string item = "Bullet-" + array[i] + "-" + array[j];
				list.Add(item);
			}
		}
		list.Add("Bullet-Rocket");
		GameObject[] array2 = Resources.LoadAll<GameObject>("Particles/Sparkles");
		foreach (GameObject gameObject in array2)
		{
			_prefabs.Add(gameObject.name, gameObject);
			GrowPool(gameObject.name, 5);
		}
		GameObject[] array3 = Resources.LoadAll<GameObject>("Particles/Trails");
		foreach (GameObject gameObject2 in array3)
		{
			_prefabs.Add(gameObject2.name, gameObject2);
			GrowPool(gameObject2.name, 10);
		}
		foreach (string item2 in list)
		{
			_prefabs.Add(item2, Resources.Load<GameObject>(item2));
			GrowPool(item2, 10);
		}
		string[] array4 = new string[4] { "A", "B", "C", "D" };
		foreach (string text in array4)
		{
			string text2 = "Grenade-" + text;
			_prefabs.Add(text2, Resources.Load<GameObject>(text2));
			GrowPool(text2, 10);
		}
		_prefabs.Add("Explosion Small", Resources.Load<GameObject>("Particles/Explosion Small"));
		GrowPool("Explosion Small", 5);
	}

	private GameObject GetPooledObject(string prefabName)
	{
		if (!_pools.ContainsKey(prefabName))
		{
			_pools.Add(prefabName, new List<GameObject>());
		}
		// Any inactive instance is free to reuse. A caller that deactivates an object itself
		// therefore returns it to the pool.
		GameObject gameObject = _pools[prefabName].Where((GameObject x) => !x.activeSelf).FirstOrDefault();
		if (gameObject == null)
		{
			// Unknown names log an error and return null, which SpawnObject will then dereference.
			if (_prefabs.ContainsKey(prefabName))
			{
				gameObject = Object.Instantiate(_prefabs[prefabName], _hidePosition, Quaternion.identity);
				gameObject.SetActive(false);
				_pools[prefabName].Add(gameObject);
			}
			else
			{
				Debug.LogError("Object prefab does not exist : " + prefabName);
			}
		}
		return gameObject;
	}

	private void GrowPool(string prefabName, int amount)
	{
		if (!_pools.ContainsKey(prefabName))
		{
			_pools.Add(prefabName, new List<GameObject>());
		}
		for (int i = 0; i < amount; i++)
		{
			// This requires the prefab to be registered first, otherwise the dictionary lookup
			// throws.
			GameObject gameObject = Object.Instantiate(_prefabs[prefabName], _hidePosition, Quaternion.identity);
			gameObject.SetActive(false);
			_pools[prefabName].Add(gameObject);
		}
	}

	public GameObject SpawnObject(string prefabName, Vector3 position, Quaternion rotation)
	{
		GameObject pooledObject = GetPooledObject(prefabName);
		pooledObject.transform.position = position;
		pooledObject.transform.rotation = rotation;
		// Position and rotation are set before activation so the object never appears at the hide
		// position.
		pooledObject.SetActive(true);
		return pooledObject;
	}

	public void DestroyObject(GameObject poolObject, float delay = 0f)
	{
		if (poolObject == null)
		{
			return;
		}
		if (delay > 0f)
		{
			// The coroutine runs on this pooler, so it keeps going even if the pooled object's own
			// scripts stop.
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
