/*
 * Configures the MovementNormal passed to the constructor. The GameObject and owner view id are
 * set on the object itself, while the reference transform and the four tuning numbers (top speed,
 * acceleration, deceleration, rotation speed) go on its Properties. Each setter returns the
 * builder for chaining. Build calls Fabricate on the object before returning it, whereas Produce
 * returns it unfabricated.
 */
using Assets.Scripts.Bot;
using Assets.Scripts.Helpers;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Interfaces.Builders;
using UnityEngine;

namespace Assets.Scripts.Builders
{
    /// <summary>
    /// Movement builder.
    /// </summary>
    public class MovementBuilder : IMovementBuilder, IBehaviourBuilder
    {
        private MovementNormal _movement;

        public MovementBuilder(MovementNormal movement)
        {
            _movement = movement;
        }

        public IBehaviourBuilder ForGameObject(GameObject gameObject)
        {
            _movement.GameObject = gameObject;

            return this;
        }

        /// <summary>
        /// The transform passed here is stored under the name ChildTransform on Properties.
        /// </summary>
        public IMovementBuilder WithReferenceTransform(Transform transform)
        {
            _movement.Properties.ChildTransform = transform;

            return this;
        }

        public IMovementBuilder WithTopSpeed(float topSpeed)
        {
            _movement.Properties.TopSpeed = topSpeed;

            return this;
        }

        public IMovementBuilder WithAcceleration(float acceleration)
        {
            _movement.Properties.Acceleration = acceleration;

            return this;
        }

        /// <summary>
        /// Deceleration is its own value, not derived from acceleration; if it is never set, the
        /// object keeps whatever value it already had.
        /// </summary>
        public IMovementBuilder WithDeceleration(float deceleration)
        {
            _movement.Properties.Deceleration = deceleration;

            return this;
        }

        public IMovementBuilder WithRotationSpeed(float rotationSpeed)
        {
            _movement.Properties.RotationSpeed = rotationSpeed;

            return this;
        }

        public IBehaviourBuilder WithPhotonViewId(int ownerPhotonViewId)
        {
            _movement.OwnerPhotonViewId = ownerPhotonViewId;

            return this;
        }

        public IPlayableObject Produce()
        {
            return _movement;
        }

        public IPlayableObject Build()
        {
            _movement.Fabricate();

            return _movement;
        }
    }
}
