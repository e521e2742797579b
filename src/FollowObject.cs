/*
 * Spawns a copy of followObject, holds it at this object's position each frame, and destroys it
 * destroyDelay seconds after this object is destroyed.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
    public GameObject followObject;
    public float destroyDelay;
    private GameObject _spawnedObject;

    void Start()
    {
        _spawnedObject = Instantiate(followObject, transform.position, Quaternion.identity);
    }

    void Update()
    {
        _spawnedObject.transform.position = transform.position;
    }

    void OnDestroy()
    {
        Destroy(_spawnedObject, destroyDelay);
    }
}
