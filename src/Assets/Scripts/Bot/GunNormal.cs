using System.Collections.Generic;
using Assets.Scripts.Enumerations;
using UnityEngine;

namespace Assets.Scripts.Bot
{
    /// <summary>
    /// Gun part of a turret: fires its bullet from the pool along the turret's aim. A gun given to a
    /// malfunction stands in for all of the turret's guns until the malfunction stops.
    /// </summary>
    public class GunNormal : PlayableObject<GunProperties>
    {
        private List<GunNormal> _replacedGuns;

        /// <summary>
        /// Puts the gun's object at its position on the turret.
        /// </summary>
        public override void Fabricate()
        {
            GameObject.transform.localPosition = Properties.Position;
        }

        public override void Start()
        {
            var guns = Owner.Bot.Properties.Turret.Properties.Guns;
            _replacedGuns = new List<GunNormal>(guns);
            guns.Clear();
            guns.Add(this);
        }

        public override void Stop()
        {
            var guns = Owner.Bot.Properties.Turret.Properties.Guns;
            guns.Clear();
            guns.AddRange(_replacedGuns);
        }

        /// <summary>
        /// One shot of this gun, for a bot of the given team.
        /// </summary>
        public virtual void Fire(Teams team)
        {
            Shoot(0f, team, false);
        }

        /// <summary>
        /// Spawns the bullet at the gun, turned angle degrees from the turret's aim; a malfunction shot
        /// gives a malfunction instead of damage.
        /// </summary>
        public void Shoot(float angle, Teams team, bool malfunction)
        {
            var rotation = GameObject.transform.parent.rotation * Quaternion.AngleAxis(angle, Vector3.forward);
            var bullet = Singleton<ObjectPooler>.Instance.SpawnObject(Properties.Bullet.PrefabName, GameObject.transform.position, rotation);
            bullet.GetComponent<BulletBehaviour>().Fire(Properties.Bullet, team, malfunction);
        }
    }
}
