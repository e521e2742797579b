/*
 * Map item that names a prefab and carries team and link numbers, which default to 1 and 0.
 */
using System.Xml.Serialization;

public class GameplayObject : MapObject
{
    public GameplayObject()
    {
        Team = 1;
        Link = 0;
    }

    public string Prefab { get; set; }
    public int Team { get; set; }
    public int Link { get; set; }
}
