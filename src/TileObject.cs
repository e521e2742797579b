/*
 * Map item that refers to a sprite by its string name.
 */
using MapEditor;
using UnityEngine;
using System.Xml.Serialization;

public class TileObject : MapObject
{
    public TileObject()
    {
    }

    public string Sprite { get; set; }
}
