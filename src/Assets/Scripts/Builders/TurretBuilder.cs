/*
 * Configures the TurretNormal passed to the constructor. The GameObject and owner view id are set
 * on the turret, while sprite, bullet sound name, fire rate, weapon type and guns go on its
 * Properties. Guns are appended to the existing Properties.Guns list, either one at a time or in
 * bulk. Each setter returns the builder for chaining. Build calls Fabricate before returning the
 * turret, while Produce returns it unfabricated.
 */
using System.Collections.Generic;
using Assets.Scripts.Bot;
using Assets.Scripts.Components;
using Assets.Scripts.Enumerations;
using Assets.Scripts.Helpers;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Interfaces.Builders;
using UnityEngine;

namespace Assets.Scripts.Builders
{
    /// <summary>
    /// Turret builder.
    /// </summary>
    public class TurretBuilder : ITurretBuilder, IBehaviourBuilder
    {
        private TurretNormal _turret;

        public TurretBuilder(TurretNormal turret)
        {
            _turret = turret;
        }

        public IBehaviourBuilder ForGameObject(GameObject gameObject)
        {
            _turret.GameObject = gameObject;

            return this;
        }

        public ITurretBuilder WithSpriteComponent(SpriteComponent spriteComponent)
        {
            _turret.Properties.SpriteComponent = spriteComponent;

            return this;
        }

        public ITurretBuilder WithBulletSound(string bulletSound)
        {
            _turret.Properties.BulletSound = bulletSound;

            return this;
        }

        public ITurretBuilder WithFireRate(float fireRate)
        {
            _turret.Properties.FireRate = fireRate;

            return this;
        }

        public ITurretBuilder AddGun(GunNormal gun)
        {
            // Appends without checking for duplicates, so adding the same gun twice puts it in the
            // list twice. The list must already exist, because the builder never creates it.
            _turret.Properties.Guns.Add(gun);

            return this;
        }

        public ITurretBuilder AddGuns(IEnumerable<GunNormal> guns)
        {
            // Keeps any guns already added and appends these after them, in enumeration order.
            _turret.Properties.Guns.AddRange(guns);

            return this;
        }

        public IBehaviourBuilder WithPhotonViewId(int ownerPhotonViewId)
        {
            _turret.OwnerPhotonViewId = ownerPhotonViewId;

            return this;
        }

        public IPlayableObject Produce()
        {
            return _turret;
        }

        public IPlayableObject Build()
        {
            _turret.Fabricate();

            return _turret;
        }

        public ITurretBuilder WithWeaponType(WeaponTypes weaponType)
        {
            _turret.Properties.WeaponType = weaponType;

            return this;
        }
    }
}
