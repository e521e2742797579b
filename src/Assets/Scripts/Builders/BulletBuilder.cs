/*
 * Configures the BulletNormal passed to the constructor: the prefab name and owner view id go on
 * the bullet, and sprite, damage and speed go on its Properties. Each setter returns the same
 * IBulletBuilder for chaining. Unlike the other builders, Produce and Build return the concrete
 * BulletNormal, and there is no GameObject step. Build calls Fabricate before returning, while
 * Produce skips it.
 */
using Assets.Scripts.Bot;
using Assets.Scripts.Components;
using Assets.Scripts.Helpers;
using Assets.Scripts.Interfaces.Builders;

namespace Assets.Scripts.Builders
{
    /// <summary>
    /// Bullet builder.
    /// </summary>
    public class BulletBuilder : IBulletBuilder
    {
        private BulletNormal _bullet;

        public BulletBuilder(BulletNormal bullet)
        {
            _bullet = bullet;
        }

        public IBulletBuilder ForPrefab(string prefabName)
        {
            _bullet.PrefabName = prefabName;

            return this;
        }

        public IBulletBuilder WithSpriteComponent(SpriteComponent spriteComponent)
        {
            _bullet.Properties.SpriteComponent = spriteComponent;

            return this;
        }

        public IBulletBuilder WithDamage(float damage)
        {
            _bullet.Properties.Damage = damage;

            return this;
        }

        /// <summary>
        /// Speed is taken as an int, while damage is a float.
        /// </summary>
        public IBulletBuilder WithSpeed(int speed)
        {
            _bullet.Properties.Speed = speed;

            return this;
        }

        public IBulletBuilder WithPhotonViewId(int ownerPhotonViewId)
        {
            _bullet.OwnerPhotonViewId = ownerPhotonViewId;

            return this;
        }

        public BulletNormal Produce()
        {
            return _bullet;
        }

        public BulletNormal Build()
        {
            _bullet.Fabricate();

            return _bullet;
        }
    }
}
