/*
 * Holds a main sprite and a list of animation frames for a SpriteRenderer, but serializes only
 * their names. Assigning a name through its property reloads the sprite or frames from
 * ResourceLoader. Fabricate shows the main sprite. Animate loops frames based on level time.
 * PlayNumberOfTimes loops them until a wrap counter passes a limit and then falls back to the main
 * sprite.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System.Xml.Serialization;

using Assets.Scripts.General;

namespace Assets.Scripts.Components {
	[System.Serializable]
	public class SpriteComponent {
		/// <summary>
		/// The Unity objects are excluded from binary and JSON serialization; the name properties
		/// below rebuild them when set.
		/// </summary>
		[NonSerialized, JsonIgnore]
		private Sprite _mainSprite;
		private string _mainSpriteName;
		[NonSerialized, JsonIgnore]
		private List<Sprite> _animationSprites;
		private string _animationSpritesName;
		private int _frameRate;

		[NonSerialized, JsonIgnore]
		private SpriteRenderer _spriteRenderer;
		
		public SpriteComponent() {}

		/// <summary>
		/// Counter of completed loops used by PlayNumberOfTimes; its setter lets a caller restart
		/// the count.
		/// </summary>
		public int AmountOfTimesPlayed {
			get {
				return _amountOfTimesPlayed;
			}
			set {
				_amountOfTimesPlayed = value;
			}
		}


		[XmlIgnore]
		[JsonIgnore]
		public Sprite MainSprite {
			get {
				return _mainSprite;
			}
			// The name is read from value first, so value must not be null.
			set {
				// Always update the sprite name before setting the sprite
				_mainSpriteName = value.name;
				_mainSprite = value;
			}
		}

		[XmlIgnore]
		[JsonIgnore]
		public List<Sprite> AnimationSprites {
			get {
				return _animationSprites;
			}
			set {
				_animationSprites = value;
			}
		}

		public int FrameRate {
			get {
				return _frameRate;
			}
			set {
				_frameRate = value;
			}
		}

		[XmlIgnore]
		[JsonIgnore]
		public SpriteRenderer SpriteRenderer {
			get {
				return _spriteRenderer;
			}
			set {
				_spriteRenderer = value;
			}
		}

		public string MainSpriteName {
			get {
				return _mainSpriteName;
			}
			set {
				// A null name is ignored, leaving the current name and sprite unchanged.
				if (value != null) {
					_mainSpriteName = value;
					_mainSprite = ResourceLoader.Sprites[_mainSpriteName];
				}
			}
		}

		public string AnimationSpritesName {
			get {
				return _animationSpritesName;
			}
			set {
				if (value != null) {
					_animationSpritesName = value;
					_animationSprites = ResourceLoader.AnimationSprites[_animationSpritesName];
				}
			}
		}

		public void Fabricate() {
			// Does nothing until a renderer has been assigned.
			if (_spriteRenderer != null) {
				_spriteRenderer.sprite = _mainSprite;
			}
		}

		public void Animate(float playSpeed = 1f) {
			// The frame comes from level time, not a per-instance timer. With frameRate 12 at 2.5
			// s, time is 30; Convert.ToInt32 rounds to nearest, and with 8 frames 30 % 8 gives
			// frame 6.
			var time = UnityEngine.Time.timeSinceLevelLoad * (_frameRate * playSpeed);
			var index = Convert.ToInt32(time);
			// Ensure index is within animationsprites count
			index %= _animationSprites.Count;
			_spriteRenderer.sprite = _animationSprites[index];
		}

		int previousIndex;
		int _amountOfTimesPlayed;
		public void PlayNumberOfTimes(int numberOfTimes = 1, float playSpeed = 1f) {
			// Keeps animating while the counter is at or below the limit. With numberOfTimes 1 the
			// main sprite appears once the counter reaches 2.
			if (_amountOfTimesPlayed <= numberOfTimes) {
				var time = UnityEngine.Time.timeSinceLevelLoad * (_frameRate * playSpeed);
				var index = Convert.ToInt32(time);
				index %= _animationSprites.Count;

				// A loop is counted only when consecutive calls see the last frame and then frame
				// 0; if a frame is skipped, that wrap is not counted.
				if (index == 0 && previousIndex == _animationSprites.Count - 1) {
					_amountOfTimesPlayed++;
				}
				previousIndex = index;

				_spriteRenderer.sprite = _animationSprites[index];
			} else {
				_spriteRenderer.sprite = _mainSprite;
			}
		}
	}
}
