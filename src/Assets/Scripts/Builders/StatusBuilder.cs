using UnityEngine;
using Assets.Scripts.Bot;
using Assets.Scripts.Helpers;
using Assets.Scripts.Interfaces;
using assets.Scripts.Interfaces.Builders;

namespace Assets.Scripts.Builders
{
    /// <summary>
    /// Status builder.
    /// </summary>
    public class StatusBuilder : IStatusBuilder, global::Assets.Scripts.Interfaces.Builders.IBehaviourBuilder
    {
        private StatusNormal _status;

        public StatusBuilder(StatusNormal status)
        {
            _status = status;
        }

        public global::Assets.Scripts.Interfaces.Builders.IBehaviourBuilder ForGameObject(GameObject gameObject)
        {
            _status.GameObject = gameObject;

            return this;
        }

        public global::assets.Scripts.Interfaces.Builders.IStatusBuilder WithSpawnHealth(int spawnHealth)
        {
            _status.Properties.SpawnHealth = spawnHealth;

            return this;
        }

        /// <summary>
        /// Current health is set independently of spawn health; nothing here keeps one within the
        /// other.
        /// </summary>
        public global::assets.Scripts.Interfaces.Builders.IStatusBuilder WithCurrentHealth(int currentHealth)
        {
            _status.Properties.CurrentHealth = currentHealth;

            return this;
        }

        public global::assets.Scripts.Interfaces.Builders.IStatusBuilder WithHealingFactor(float healingFactor)
        {
            _status.Properties.HealingFactor = healingFactor;

            return this;
        }

        /// <summary>
        /// Stored exactly as given; this builder does not check its range.
        /// </summary>
        public global::assets.Scripts.Interfaces.Builders.IStatusBuilder WithMalfunctionChancePercentage(float malfunctionChancePercentage)
        {
            _status.Properties.MalfunctionChancePercentage = malfunctionChancePercentage;

            return this;
        }

        public global::Assets.Scripts.Interfaces.Builders.IBehaviourBuilder WithPhotonViewId(int ownerPhotonViewId)
        {
            _status.OwnerPhotonViewId = ownerPhotonViewId;

            return this;
        }

        public IPlayableObject Produce()
        {
            return _status;
        }

        /// <summary>
        /// Fabricates the status and returns it; Produce returns it as is.
        /// </summary>
        public IPlayableObject Build()
        {
            _status.Fabricate();

            return _status;
        }
    }
}
