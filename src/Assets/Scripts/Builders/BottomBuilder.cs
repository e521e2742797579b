/*
 * Fills in the BottomNormal passed to the constructor through chained setters, each writing one
 * value onto that same instance and returning the builder. Produce returns the object as it
 * stands, while Build first calls Fabricate on it and then returns it, so every value set before
 * Build is in place when Fabricate runs.
 */
using UnityEngine;
using Assets.Scripts.Bot;
using Assets.Scripts.Components;
using Assets.Scripts.Helpers;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Interfaces.Builders;

namespace Assets.Scripts.Builders
{
    /// <summary>
    /// Bottom builder.
    /// </summary>
    public class BottomBuilder : IBottomBuilder, IBehaviourBuilder
    {
        private BottomNormal _bottom;

        public BottomBuilder(BottomNormal bottom)
        {
            _bottom = bottom;
        }

        public IBehaviourBuilder ForGameObject(GameObject gameObject)
        {
            _bottom.GameObject = gameObject;

            return this;
        }

        public IBottomBuilder WithSpriteComponent(SpriteComponent spriteComponent)
        {
            _bottom.Properties.SpriteComponent = spriteComponent;

            return this;
        }

        public IBehaviourBuilder WithPhotonViewId(int ownerPhotonViewId)
        {
            _bottom.OwnerPhotonViewId = ownerPhotonViewId;

            return this;
        }

        public IPlayableObject Produce()
        {
            return _bottom;
        }

        public IPlayableObject Build()
        {
            _bottom.Fabricate();

            return _bottom;
        }
    }
}
