using System;
using System.Collections.Generic;
using Assets.Scripts.Enumerations;
using UnityEngine;

/// <summary>
/// Fixed game data: turret values by bot name, "Bot-" + team + "-Turret-" + letter (A to F, or BOSS),
/// with what the bot's builders take plus "Collider Radius" and "Gun Position" (the second gun's,
/// the first mirrored; a one-gun turret has its gun at the middle).
/// </summary>
public static class GameData
{
    public static Dictionary<string, Dictionary<string, object>> turrets = new Dictionary<string, Dictionary<string, object>>();

    static GameData()
    {
        // Letter, weapon, bullet (Bullet-team-A..C, Bullet-Rocket or Grenade-team), damage, bullet speed,
        // fire rate, guns, spawn health, top speed, collider radius.
        var rows = new[]
        {
            new object[] { "A", WeaponTypes.Rocketlauncher, "A", 10f, 20, 4f, 1, 300, 6f, 0.5f },
            new object[] { "B", WeaponTypes.Flamethrower, "B", 3f, 12, 12f, 1, 350, 5f, 0.5f },
            new object[] { "C", WeaponTypes.Rocketlauncher, "C", 6f, 22, 6f, 2, 250, 7f, 0.5f },
            new object[] { "D", WeaponTypes.Grenade, "Grenade", 40f, 10, 1f, 1, 300, 5f, 0.5f },
            new object[] { "E", WeaponTypes.Railgun, "C", 8f, 0, 5f, 1, 250, 6f, 0.5f },
            new object[] { "F", WeaponTypes.Rocketlauncher, "Rocket", 30f, 15, 1.5f, 1, 300, 5f, 0.5f },
            new object[] { "BOSS", WeaponTypes.Rocketlauncher, "Rocket", 20f, 15, 3f, 2, 3000, 3f, 1f }
        };
        foreach (Teams team in Enum.GetValues(typeof(Teams)))
        {
            foreach (var row in rows)
            {
                string bullet = (string)row[2];
                float topSpeed = (float)row[8];
                turrets.Add("Bot-" + team + "-Turret-" + row[0], new Dictionary<string, object>
                {
                    { "Weapon Type", row[1] },
                    { "Bullet", bullet == "Rocket" ? "Bullet-Rocket" : bullet == "Grenade" ? "Grenade-" + team : "Bullet-" + team + "-" + bullet },
                    { "Bullet Sound", row[1].ToString() },
                    { "Damage", row[3] },
                    { "Bullet Speed", row[4] },
                    { "Fire Rate", row[5] },
                    { "Guns", row[6] },
                    { "Heat", 5 },
                    { "Spawn Health", row[7] },
                    { "Healing Factor", 0f },
                    { "Malfunction Chance", 5f },
                    { "Top Speed", topSpeed },
                    { "Acceleration", topSpeed * 4f },
                    { "Deceleration", topSpeed * 4f },
                    { "Rotation Speed", 10f },
                    { "Collider Radius", row[9] },
                    { "Gun Position", row[0].Equals("BOSS") ? new Vector2(0.5f, 1f) : new Vector2(row[6].Equals(1) ? 0f : 0.3f, 0.5f) }
                });
            }
        }
    }
}
