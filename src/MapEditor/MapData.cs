/*
 * Serializable map description: a name, a version defaulting to 0.001, the list of placed objects
 * and collider point lists. Colliders starts as null, unlike Objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MapEditor
{
    public class MapData
    {
        public MapData()
        {
            Objects = new List<MapObject>();
            Version = 0.001f;
        }

        public string Name { get; set; }
        public float Version { get; set; }
        public List<MapObject> Objects { get; set; }
        public List<List<Vector2>> Colliders { get; set; } 
    }
}
