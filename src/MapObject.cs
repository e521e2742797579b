/*
 * Base type for placed map items, holding a position and a layer name. The XmlInclude attributes
 * let XmlSerializer read and write the listed subclasses where a MapObject is expected.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlInclude(typeof(TileObject))]
[XmlInclude(typeof(GameplayObject))]
[XmlInclude(typeof(PropObject))]
public class MapObject
{
    public MapObject()
    {
        Position = new Vector3(0.0f, 0f, 0.0f);
    }

    public Vector3 Position { get; set; }
    public string Layer { get; set;  }
}
