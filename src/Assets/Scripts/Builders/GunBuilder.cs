/*
 * Sets up the GunNormal passed to the constructor. Its GameObject and owner view id go on the gun
 * itself, while position, bullet and generated heat go on its Properties. Setters return the
 * builder for chaining. Produce returns the gun untouched, while Build runs Fabricate on it first.
 */
using UnityEngine;
using Assets.Scripts.Bot;
using Assets.Scripts.Helpers;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Interfaces.Builders;

namespace Assets.Scripts.Builders
{
    /// <summary>
    /// Gun builder.
    /// </summary>
    public class GunBuilder : IGunBuilder, IBehaviourBuilder
    {
        private GunNormal _gun;

        public GunBuilder(GunNormal gun)
        {
            _gun = gun;
        }

        public IBehaviourBuilder ForGameObject(GameObject gameObject)
        {
            _gun.GameObject = gameObject;

            return this;
        }

        public IGunBuilder WithPosition(Vector2 position)
        {
            _gun.Properties.Position = position;

            return this;
        }

        /// <summary>
        /// Stores the bullet object as given; this builder does not call Build on it.
        /// </summary>
        public IGunBuilder WithBullet(BulletNormal bullet)
        {
            _gun.Properties.Bullet = bullet;

            return this;
        }

        /// <summary>
        /// Heat is an int here, stored under GeneratedHeat without any range check.
        /// </summary>
        public IGunBuilder WithHeatGeneration(int generatedHeat)
        {
            _gun.Properties.GeneratedHeat = generatedHeat;

            return this;
        }

        public IBehaviourBuilder WithPhotonViewId(int ownerPhotonViewId)
        {
            _gun.OwnerPhotonViewId = ownerPhotonViewId;

            return this;
        }

        public IPlayableObject Produce()
        {
            return _gun;
        }

        public IPlayableObject Build()
        {
            _gun.Fabricate();

            return _gun;
        }
    }
}
