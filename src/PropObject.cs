/*
 * Map item that names a prefab and holds a depth value, which defaults to 1.
 */
using System.Xml.Serialization;

public class PropObject : MapObject
{
    public PropObject() 
    {
        Depth = 1;
    }

    public string Prefab { get; set; }
    public int Depth { get; set; }
}
