/*
 * Fills in the SpriteComponent passed to the constructor with its renderer, main sprite, animation
 * sprites and frame rate, each setter returning the builder for chaining. Sprites can be given
 * either as Sprite objects or as names, which are stored in separate fields. Build calls Fabricate
 * on the component before returning it; Produce returns it as is.
 */
using System.Collections.Generic;
using Assets.Scripts.Components;
using Assets.Scripts.Helpers;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Interfaces.Builders;
using UnityEngine;

namespace Assets.Scripts.Builders
{
    /// <summary>
    /// Sprite component builder.
    /// </summary>
    public class SpriteComponentBuilder : ISpriteComponentBuilder
    {
        private SpriteComponent _spriteComponent;

        public SpriteComponentBuilder(SpriteComponent spriteComponent)
        {
            _spriteComponent = spriteComponent;
            // Keeps any existing list and only creates an empty one when none is set, so the
            // component starts with a non-null AnimationSprites.
            _spriteComponent.AnimationSprites = _spriteComponent.AnimationSprites ?? new List<Sprite>();
        }

        public ISpriteComponentBuilder ForComponent(SpriteRenderer spriteRenderer)
        {
            _spriteComponent.SpriteRenderer = spriteRenderer;

            return this;
        }

        public ISpriteComponentBuilder WithSprite(Sprite sprite)
        {
            _spriteComponent.MainSprite = sprite;

            return this;
        }

        /// <summary>
        /// Sets only the name field; a Sprite set earlier through the other overload stays in
        /// place.
        /// </summary>
        public ISpriteComponentBuilder WithSprite(string spriteName)
        {
            _spriteComponent.MainSpriteName = spriteName;

            return this;
        }

        /// <summary>
        /// Replaces the whole list, including the empty default from the constructor, instead of
        /// adding to it.
        /// </summary>
        public ISpriteComponentBuilder WithAnimationSprites(List<Sprite> animationSprites)
        {
            _spriteComponent.AnimationSprites = animationSprites;

            return this;
        }

        public ISpriteComponentBuilder WithAnimationSprites(string animationSpritesName)
        {
            _spriteComponent.AnimationSpritesName = animationSpritesName;

            return this;
        }

        public ISpriteComponentBuilder WithFrameRate(int frameRate)
        {
            _spriteComponent.FrameRate = frameRate;

            return this;
        }

        public SpriteComponent Produce()
        {
            return _spriteComponent;
        }

        public SpriteComponent Build()
        {
            _spriteComponent.Fabricate();

            return _spriteComponent;
        }
    }
}
