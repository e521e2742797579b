/*
 * Sets up the StatusNormal passed to the constructor. The GameObject and owner view id go on the
 * status itself, and the health, healing and malfunction values go on its Properties. Each setter
 * returns the builder so calls can be chained. Build runs Fabricate before returning the status,
 * while Produce skips that step.
 */
using UnityEngine;
using Assets.Scripts.Bot;
using Assets.Scripts.Helpers;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Interfaces.Builders;
using assets.Scripts.Interfaces.Builders;

namespace Assets.Scripts.Builders
{
    /// <summary>
    /// Status builder.
    /// </summary>
    public class StatusBuilder : IStatusBuilder, IBehaviourBuilder
    {
        private StatusNormal _status;

        public StatusBuilder(StatusNormal status)
        {
            _status = status;
        }

        public IBehaviourBuilder ForGameObject(GameObject gameObject)
        {
            _status.GameObject = gameObject;

            return this;
        }

        /// <summary>
        /// Spawn health and current health have separate setters; setting one leaves the other
        /// unchanged.
        /// </summary>
        public IStatusBuilder WithSpawnHealth(int spawnHealth)
        {
            _status.Properties.SpawnHealth = spawnHealth;

            return this;
        }

        public IStatusBuilder WithCurrentHealth(int currentHealth)
        {
            _status.Properties.CurrentHealth = currentHealth;

            return this;
        }

        public IStatusBuilder WithHealingFactor(float healingFactor)
        {
            _status.Properties.HealingFactor = healingFactor;

            return this;
        }

        /// <summary>
        /// Stored as given, with no clamping to a percentage range.
        /// </summary>
        public IStatusBuilder WithMalfunctionChancePercentage(float malfunctionChancePercentage)
        {
            _status.Properties.MalfunctionChancePercentage = malfunctionChancePercentage;

            return this;
        }

        public IBehaviourBuilder WithPhotonViewId(int ownerPhotonViewId)
        {
            _status.OwnerPhotonViewId = ownerPhotonViewId;

            return this;
        }

        public IPlayableObject Produce()
        {
            return _status;
        }

        public IPlayableObject Build()
        {
            _status.Fabricate();

            return _status;
        }
    }
}
