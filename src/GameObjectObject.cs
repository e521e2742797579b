/*
 * Wraps a live GameObject as a map item and copies its position once at construction; later moves
 * of the object are not reflected.
 */
using System.Xml.Serialization;
using UnityEngine;

public class GameObjectObject : MapObject
{
    public GameObjectObject(GameObject gameObject)
    {
        GameObject = gameObject;
        Position = gameObject.transform.position;
    }

    public GameObject GameObject { get; set; }
}
