using Assets.Scripts.Enumerations;
using UnityEngine;

namespace Assets.Scripts.Bot
{
    /// <summary>
    /// Turret (weapon) part holding the guns: while firing it shoots every gun at its fire rate and
    /// plays its firing animation; a rail gun turret fires its RailGun instead.
    /// </summary>
    public class TurretNormal : PlayableObject<TurretProperties>
    {
        private float _nextShotTime;

        private RailGun RailGun
        {
            get { return GameObject.GetComponentInChildren<RailGun>(); }
        }

        /// <summary>
        /// Shows the turret's sprite and keeps the rail gun only on a rail gun turret.
        /// </summary>
        public override void Fabricate()
        {
            Properties.SpriteComponent.Fabricate();
            Properties.SpriteComponent.AmountOfTimesPlayed = 2;
            GameObject.transform.Find("Gun1/RailGun").gameObject.SetActive(Properties.WeaponType == WeaponTypes.Railgun);
        }

        public void StartFiring()
        {
            Properties.IsFiring = true;
            if (RailGun != null)
            {
                RailGun.StartFiring(Properties.Guns[0].GetType());
            }
        }

        public void StopFiring()
        {
            Properties.IsFiring = false;
            if (RailGun != null)
            {
                RailGun.StopFiring();
            }
        }

        /// <summary>
        /// Runs each frame for a living bot of the given team.
        /// </summary>
        public void Update(Teams team)
        {
            var p = Properties;
            p.SpriteComponent.PlayNumberOfTimes();
            if (!p.IsFiring || p.WeaponType == WeaponTypes.Railgun || Time.time < _nextShotTime)
            {
                return;
            }

            _nextShotTime = Time.time + 1f / p.FireRate;
            p.SpriteComponent.AmountOfTimesPlayed = 0;
            foreach (var gun in p.Guns)
            {
                gun.Fire(team);
            }
        }
    }
}
