/*
 * Builds a complete map GameObject from an XML map description plus a base sprite and a top
 * sprite. The two Parse overloads either load all three from Resources/Maps/<name> or take them
 * directly, and both pass them to CreateMap. CreateMap deserializes MapData and attaches fixed
 * MapInfo. It layers the base and top sprites, creates gameplay objects by prefab name and places
 * props. It then links switches to doors by link index and adds PolygonCollider2D walls. The A*
 * object is created and scanned last, after every object and collider already exists.
 */
using UnityEngine;
using System.Collections.Generic;
using assets.Scripts.Helpers;
using System.Linq;

public class MapParser
{
    public GameObject Parse(string map)
    {
        // The map name is both the Resources folder and the root object's name.
        var mapBase = Resources.Load<Sprite>("Maps/" + map + "/Base");
        var mapTop = Resources.Load<Sprite>("Maps/" + map + "/Top");
        var mapFile = Resources.Load<TextAsset>("Maps/" + map + "/MapData");

        return CreateMap(map, mapFile.text, mapBase, mapTop);
    }

    public GameObject Parse(string mapFile, Sprite mapBase, Sprite mapTop)
    {
        // The root object is always named "Map" in this case.
        return CreateMap("Map", mapFile, mapBase, mapTop);
    }

    private GameObject CreateMap(string name, string mapFile, Sprite mapBase, Sprite mapTop)
    {
        var mapData = (MapEditor.MapData) SerializationHelper.Instance.DeserializeXML(mapFile, typeof(MapEditor.MapData));

        //Create the map object
        var map = new GameObject(name);
        map.tag = "Map";
        map.layer = LayerMask.NameToLayer("Map");

        //Attach MapInfo
        var info = map.AddComponent<Assets.Scripts.MonoBehaviours.General.MapInfo>();
        // These limits and game types are fixed: 16 players, 2 teams, and CTF, DeathMatch or KOTH,
        // whatever the map data holds.
        info.MaximumPlayers = 16;
        info.MaximumTeams = 2;
        info.AllowedGameTypes = new[]
        {
            Assets.Scripts.Enumerations.GameTypes.CTF,
            Assets.Scripts.Enumerations.GameTypes.DeathMatch,
            Assets.Scripts.Enumerations.GameTypes.KOTH
        };

        //Create the map base object
        var mapBaseObject = new GameObject("Base", new[] { typeof(SpriteRenderer) });
        mapBaseObject.transform.parent = map.transform;

        //Update sprites for the map base
        var spriteRendererMapBase = mapBaseObject.GetComponent<SpriteRenderer>();
        spriteRendererMapBase.sprite = mapBase;
        // "Background" puts the base under other sprites, and "Top" draws the top layer above
        // them.
        spriteRendererMapBase.sortingLayerName = "Background";

        //Create the map top object
        var mapTopObject = new GameObject("Top", new[] { typeof(SpriteRenderer) });
        mapTopObject.transform.parent = map.transform;

        //Update sprites for the map top
        var spriteRendererMapTop = mapTopObject.GetComponent<SpriteRenderer>();
        spriteRendererMapTop.sprite = mapTop;
        spriteRendererMapTop.sortingLayerName = "Top";
        // An alpha of 0.7 makes the top layer 70% opaque, so objects beneath it stay partly
        // visible.
        spriteRendererMapTop.color = new Color(1f, 1f, 1f, 0.7f);

        //Create Gameplay Object
        var gameplayObjects = new GameObject("Props");
        gameplayObjects.transform.parent = map.transform;
        gameplayObjects.transform.position = new Vector3(0f, 0f, 0f);

        //Connect doors to switches using the link indexes
        var doors = new Dictionary<GameplayDoor, int>();
        var doorSwitches = new Dictionary<GameplayDoorSwitch, int>();

        //Create Map Objects
        foreach (var mapObject in mapData.Objects)
        {
            //Gameplay Objects
            if (mapObject is GameplayObject)
            {
                var gameplayObject = (GameplayObject)mapObject;

                //Door Object
                if (gameplayObject.Prefab == "Door")
                {
                    var door = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Gameplay/Door"), gameplayObject.Position, Quaternion.identity);
                    door.transform.parent = map.transform;

                    doors.Add(door.GetComponent<GameplayDoor>(), gameplayObject.Link);
                }

                //Switch Object
                if (gameplayObject.Prefab == "Switch")
                {
                    var doorSwitch = (GameObject) Object.Instantiate(Resources.Load<GameObject>("Gameplay/DoorSwitch"), gameplayObject.Position, Quaternion.identity);
                    doorSwitch.transform.parent = map.transform;

                    doorSwitches.Add(doorSwitch.GetComponent<GameplayDoorSwitch>(), gameplayObject.Link);
                }

                //Flag
                if (gameplayObject.Prefab == "Flag")
                {
                    var flag = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Gameplay/FlagArea"), gameplayObject.Position, Quaternion.identity);
                    // The flag area is moved after instantiation: a flag at (10, 20) ends at
                    // (13.96875, 18.125).
                    flag.transform.position = gameplayObject.Position + new Vector3(3.96875f, -1.875f, 0f);
                    flag.transform.parent = map.transform;

                    // Team 1 or 2 sets MapTeam; any other team value leaves the FlagInfo default.
                    if (gameplayObject.Team == 1)
                    {
                        flag.GetComponent<FlagInfo>().MapTeam = Assets.Scripts.Enumerations.MapTeams.One;
                    }
                    else if (gameplayObject.Team == 2)
                    {
                        flag.GetComponent<FlagInfo>().MapTeam = Assets.Scripts.Enumerations.MapTeams.Two;
                    }
                }

                //Spawn Point
                if (gameplayObject.Prefab == "Spawn")
                {
                    // An empty object tagged SpawnPoint, moved by (1, -1). The added FlagInfo only
                    // carries its team.
                    var spawnPoint = new GameObject("SpawnPoint");
                    spawnPoint.transform.parent = map.transform;
                    spawnPoint.transform.position = gameplayObject.Position + new Vector3(1f, -1f, 0f);
                    spawnPoint.tag = "SpawnPoint";

                    var spawnInfo = spawnPoint.AddComponent<FlagInfo>();

                    if (gameplayObject.Team == 1)
                    {
                        spawnInfo.MapTeam = Assets.Scripts.Enumerations.MapTeams.One;
                    }
                    else if (gameplayObject.Team == 2)
                    {
                        spawnInfo.MapTeam = Assets.Scripts.Enumerations.MapTeams.Two;
                    }
                } 

                //Generator Area
                if (gameplayObject.Prefab == "Generator")
                {
                    // Same pattern as spawn points but offset by (3, -4), so a generator at (0, 0)
                    // sits at (3, -4).
                    var genArea = new GameObject("GeneratorArea");
                    genArea.transform.parent = map.transform;
                    genArea.transform.position = gameplayObject.Position + new Vector3(3f, -4f, 0f);
                    genArea.tag = "GeneratorArea";

                    var genInfo = genArea.AddComponent<FlagInfo>();
                    
                    if (gameplayObject.Team == 1)
                    {
                        genInfo.MapTeam = Assets.Scripts.Enumerations.MapTeams.One;
                    }
                    else if (gameplayObject.Team == 2)
                    {
                        genInfo.MapTeam = Assets.Scripts.Enumerations.MapTeams.Two;
                    }
                }

                //Hill Center
				if (gameplayObject.Prefab == "Hill")
                {
                    // Only a tag and position mark the hill; no component is added.
                    var hill = new GameObject("HillArea Centered");
                    hill.transform.parent = map.transform;
                    hill.transform.position = gameplayObject.Position + new Vector3(1f, -1f, 0f);
                    hill.tag = "HillArea";
                }

				//Enemy Spawn
                if (gameplayObject.Prefab == "Enemy")
                {
                    // Tagged like player spawns but always set to team Two, whatever Team the data
                    // gives.
                    var enemy = new GameObject("Enemy");
                    enemy.transform.parent = map.transform;
                    enemy.transform.position = gameplayObject.Position + new Vector3(1f, -1f, 0f);
                    enemy.tag = "SpawnPoint";
					enemy.AddComponent<FlagInfo> ();
					enemy.GetComponent<FlagInfo>().MapTeam = Assets.Scripts.Enumerations.MapTeams.Two;
                }

                //Exit Level
                if (gameplayObject.Prefab == "LevelExit")
                {
                    var exit = (GameObject) Object.Instantiate(Resources.Load<GameObject>("Gameplay/LevelExit"), gameplayObject.Position, Quaternion.identity);
                    exit.transform.parent = map.transform;
                }

                //Heal Station
                if (gameplayObject.Prefab == "HealStation")
                {
                    var healStation = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Gameplay/HealStation"), gameplayObject.Position, Quaternion.identity);
                    healStation.transform.parent = map.transform;
                }

                //Laser Trap
                if (gameplayObject.Prefab == "LaserTrap")
                {
                    var laserTrap = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Gameplay/LaserTrap"), gameplayObject.Position, Quaternion.identity);
                    laserTrap.transform.parent = map.transform;
                }

                 //Barrier
                if (gameplayObject.Prefab == "Barrier")
                {
                    var barrier = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Gameplay/Barrier"), gameplayObject.Position, Quaternion.identity);
                    barrier.transform.parent = map.transform;
                }
            }

            //Prop Objects
            if (mapObject is PropObject)
            {
                var prop = (PropObject) mapObject;

                // Loaded from Props/<Prefab>. The position is set after parenting, and since Props
                // sits at the origin the world and local positions match.
                var propObject = (GameObject) Object.Instantiate(Resources.Load<GameObject>("Props/" + prop.Prefab), new Vector3(0f, 0f, 0f), Quaternion.identity);
                propObject.transform.parent = gameplayObjects.transform;
                propObject.transform.position = prop.Position;

                //Update the sorting order
                propObject.GetComponent<SpriteRenderer>().sortingOrder = prop.Depth; 
            }
        }

        //Link each door/switch
        foreach (var doorSwitch in doorSwitches)
        {
            // Takes the first door with the same link value. With no match, FirstOrDefault yields
            // a pair with a null Key, so that switch's Door stays unset. Several switches may
            // point at one door.
            var door = doors.Where(x => x.Value == doorSwitch.Value).FirstOrDefault();
            if (door.Key != null)
            {
                doorSwitch.Key.Door = door.Key;
            }
        }

        var firstTime = true;

        //Create the colliders for the map
        foreach (var mapCollider in mapData.Colliders.OrderByDescending(x => x.Count))
        {
            var currentCollider = map.AddComponent<PolygonCollider2D>();

            if (firstTime)
            {
                // The first collider gets two paths: a 270 by 270 square from -135 to 135, and the
                // map polygon inside it. The polygon path acts as a hole, so everything between it
                // and the square is solid.
                currentCollider.pathCount = 2;

                var contour = new[]
                        {
                            new Vector2(-135, 135),
                            new Vector2(135, 135),
                            new Vector2(135, -135),
                            new Vector2(-135, -135)
                        };

                currentCollider.SetPath(0, contour);
                // The last point is dropped: a list of 5 points gives a 4-vertex path.
                currentCollider.SetPath(1, mapCollider.Take(mapCollider.Count() - 1).ToArray());

                firstTime = false;
            }
            else
            {
                // Every other collider gets its own single-path component on the root, trimmed the
                // same way.
                currentCollider.points = mapCollider.Take(mapCollider.Count() - 1).ToArray();
            }
        }




        var astar = (GameObject) Object.Instantiate(Resources.Load<GameObject>("Maps/Astar"), new Vector3(0f, 0f, 0f), Quaternion.identity);
        astar.transform.parent = map.transform;

        var astarPath = astar.GetComponent<AstarPath>();
        // Scanning here builds the pathfinding graph over the finished map.
        astarPath.Scan();

        return map;
    }
}
