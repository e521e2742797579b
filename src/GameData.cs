using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fixed game data: turret values by bot name.
/// </summary>
public static class GameData
{
    public static Dictionary<string, Dictionary<string, object>> turrets = new Dictionary<string, Dictionary<string, object>>
    {
        { "Bot-D-Turret-BOSS", new Dictionary<string, object> { { "Collider Radius", 1f }, { "Gun Position", new Vector2(0.5f, 1f) } } }
    };
}
