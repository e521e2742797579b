/*
 * Bundles up to four optional malfunction effects (movement, turret, gun and bullet) and runs them
 * as one timed effect. Start records the start time, starts each assigned component, takes the
 * announcement and text from the last one assigned, and for a local player shows screen FX and
 * shakes the HUD camera. Update, or the later UpdateSafety, ends the malfunction once its duration
 * has passed. Both use IsActive so that Stop and OnStateChanged run only once per run. Polarity
 * and the CanBe flags read from the last assigned component and write to all of them.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Battle;
using Assets.Scripts.Bot;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using Assets.Scripts.Helpers;
using Assets.Scripts.Events;

using UnityEngine;

namespace Assets.Scripts.Components {
	[System.Serializable]
	public class Malfunction {

		private string _malfunctionText;
		/// <summary>
		/// Set to Time.time in Start; Update and UpdateSafety measure the elapsed duration from it.
		/// </summary>
		public float _malfunctionStart;
		/// <summary>
		/// Length in seconds; ExtendDuration multiplies it but never lets it go above 15.
		/// </summary>
		private float _malfunctionDuration;

		/// <summary>
		/// Any of these four may be null. Every member checks them in the same order (movement,
		/// turret, gun, bullet), so where members read values, the last assigned component wins.
		/// </summary>
		private MovementNormal _movement;
		private TurretNormal _turret;
		private GunNormal _gun;
		private BulletNormal _bullet;

		private string _malfunctionAnnouncement;

		/// <summary>
		/// Recorded by Start only when an id is passed.
		/// </summary>
		private int _photonViewId;

		private List<GunNormal> _guns;

		public Malfunction() {
		}

		public string MalfunctionAnnouncement {
			get {
				return _malfunctionAnnouncement;
			}
			set {
				_malfunctionAnnouncement = value;
			}
		}

		public Polarities? Polarity {
			get {
				// Stays null when no component is assigned. Each later component overwrites the
				// value, so with movement Positive and gun Negative the result is Negative.
				Polarities? polarity = null;
				if (_movement != null) {
					polarity = _movement.Polarity;
				}
				if (_turret != null) {
					polarity = _turret.Polarity;
				}

				if (_gun != null) {
					polarity = _gun.Polarity;
				}

				if (_bullet != null) {
					polarity = _bullet.Polarity;
				}

				return polarity;
			}
			// Writes the same value, including null, to every assigned component.
			set {
				if (_movement != null) {
					_movement.Polarity = value;
				}
				if (_turret != null) {
					_turret.Polarity = value;
				}

				if (_gun != null) {
					_gun.Polarity = value;
				}

				if (_bullet != null) {
					_bullet.Polarity = value;
				}
			}
		}


		public bool CanBePositive {
			get {
				// Defaults to false when nothing is assigned; otherwise the last assigned
				// component decides.
				var canBePositive = false;
				if (_movement != null) {
					canBePositive = _movement.CanBePositive;
				}
				if (_turret != null) {
					canBePositive = _turret.CanBePositive;
				}
				if (_gun != null) {
					canBePositive = _gun.CanBePositive;
				}
				if (_bullet != null) {
					canBePositive = _bullet.CanBePositive;
				}
				return canBePositive;
			}
		}

		public bool CanBeNegative {
			get {
				// Unlike CanBePositive, this defaults to true when nothing is assigned.
				var canBeNegative = true;
				if (_movement != null) {
					canBeNegative = _movement.CanBeNegative;
				}
				if (_turret != null) {
					canBeNegative = _turret.CanBeNegative;
				}
				if (_gun != null) {
					canBeNegative = _gun.CanBeNegative;
				}
				if (_bullet != null) {
					canBeNegative = _bullet.CanBeNegative;
				}
				return canBeNegative;
			}
		}

		public List<GunNormal> Guns {
			get {
				return _guns;
			}
			set {
				_guns = value;
			}
		}


		/// <summary>
		/// Set true by Start and set false by Update or UpdateSafety just before they call Stop.
		/// </summary>
		public bool IsActive {
			get;
			set;
		}

		public float MalfunctionDuration {
			get {
				return _malfunctionDuration;
			}
			set {
				_malfunctionDuration = value;
			}
		}

		public MovementNormal Movement {
			get {
				return _movement;
			}
			set {
				_movement = value;
			}
		}

		public TurretNormal Turret {
			get {
				return _turret;
			}
			set {
				_turret = value;
			}
		}

		public GunNormal Gun {
			get {
				return _gun;
			}
			set {
				_gun = value;
			}
		}

		public BulletNormal Bullet {
			get {
				return _bullet;
			}
			set {
				_bullet = value;
			}
		}

		public string MalfunctionText {
			get {
				return _malfunctionText;
			}
			set {
				_malfunctionText = value;
			}
		}

		/// <summary>
		/// Applying NonSerialized to the event's backing field keeps subscribers out of
		/// serialization of this [Serializable] class.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler<MalfunctionEventArgs> OnStateChanged;

		/// <summary>
		/// The optional id is copied to each component's OwnerPhotonViewId before that component's
		/// own Start, and it is also what enables the local HUD effects below.
		/// </summary>
		public void Start(int? photonviewId = null) {
			_malfunctionStart = Time.time;
			IsActive = true;

			if (_movement != null) {
				// Each later component overwrites the announcement and text, so the shown message
				// comes from the last assigned component.
				MalfunctionAnnouncement = _movement.MalfunctionAnnouncement;
				MalfunctionText = _movement.MalfunctionText;
				if (photonviewId != null) {
					_movement.OwnerPhotonViewId = photonviewId.Value;
				}
				_movement.Start();
			}

			if (_turret != null) {
				MalfunctionAnnouncement = _turret.MalfunctionAnnouncement;
				MalfunctionText = _turret.MalfunctionText;
				if (photonviewId != null) {
					_turret.OwnerPhotonViewId = photonviewId.Value;
				}
				_turret.Start();
			}

			if (_gun != null) {
				MalfunctionAnnouncement = _gun.MalfunctionAnnouncement;
				MalfunctionText = _gun.MalfunctionText;
				if (photonviewId != null) {
					_gun.OwnerPhotonViewId = photonviewId.Value;
				}
				_gun.Start();
			}

			if (_bullet != null) {
				MalfunctionAnnouncement = _bullet.MalfunctionAnnouncement;
				MalfunctionText = _bullet.MalfunctionText;
				if (photonviewId != null) {
					_bullet.OwnerPhotonViewId = photonviewId.Value;
				}
				_bullet.Start();
			}

			// Screen FX and the camera shake run only when an id is given, it belongs to a local
			// actual player, and every link from player data down to UIScreenFX is non-null.
			if (photonviewId != null) {
				_photonViewId = photonviewId.Value;
				// only on local player 
				if (GameManager.Instance.IsLocalActualPlayer(photonviewId.Value)){
					if (GameManager.Instance.LocalActualPlayers.ContainsKey(photonviewId.Value)) {
						var playerData = GameManager.Instance.LocalActualPlayers[photonviewId.Value];
						if (playerData != null && playerData.BotBehaviour != null) {
							if (playerData.BotBehaviour.HudManager != null) {
								if (playerData.BotBehaviour.HudManager.UIScreenFX != null) {
									FX.StartMalfunction(playerData.BotBehaviour.HudManager.UIScreenFX, _malfunctionAnnouncement, _malfunctionText, _malfunctionDuration, playerData.IsMainPlayer());
									// also move camera a bit
									iTween.ShakePosition(playerData.BotBehaviour.HudManager.Camera, new Vector3(0.1f, 0.1f, 0), 1f);

								}
							}
						}
					}
				}
			}
			// Raised after all components have started, so subscribers see the malfunction already
			// active.
			if (OnStateChanged != null) {
				OnStateChanged(this, new MalfunctionEventArgs(this));
			}
		}

		/// <summary>
		/// Only forwards SoftStart to each component; it does not set the start time, IsActive or
		/// raise OnStateChanged.
		/// </summary>
		public void SoftStart() {
			if (_movement != null) {
				_movement.SoftStart();
			}

			if (_turret != null) {
				_turret.SoftStart();
			}

			if (_gun != null) {
				_gun.SoftStart();
			}

			if (_bullet != null) {
				_bullet.SoftStart();
			}
		}

		/// <summary>
		/// Meant to be polled with the owner's id. For example, with a start of 10 and a duration
		/// of 5, the first call at Time.time 15 or later stops the malfunction and raises the event
		/// once.
		/// </summary>
		public void Update(int ownerPhotonViewId) {
			// If Malfunction has run past it's time limit               
			if (Time.time >= _malfunctionStart + _malfunctionDuration) {
				// im doing this to prevent stops called more than once per malfunction
				if (IsActive) {
					// flag to false
					IsActive = false;
					// end malfunction
					Stop(true, true, ownerPhotonViewId);
					// Raised after Stop, with IsActive already false.
					if (OnStateChanged != null) {
						OnStateChanged(this, new MalfunctionEventArgs(this));
					}
				}
			}
		}

		public void UpdateSafety(int ownerPhotonViewId) {
			// On PS4 this returns at once, so there only Update ends the malfunction.
			if (Application.platform == RuntimePlatform.PS4) {
				return;
			}

			// If Malfunction has run past it's time limit plus 0.5secs    
			if (Time.time >= _malfunctionStart + _malfunctionDuration + 0.5f) {
				// im doing this to prevent stops called more than once per malfunction
				if (IsActive) {
					// flag to false
					IsActive = false;
					// end malfunction
					Stop(true, true, ownerPhotonViewId);
					// Because IsActive is shared with Update, whichever of the two passes its
					// threshold first (at start+duration or start+duration+0.5) does the single
					// stop.
					if (OnStateChanged != null) {
						OnStateChanged(this, new MalfunctionEventArgs(this));
					}
				}
			}
		}

		/// <summary>
		/// Leaves IsActive alone and raises no event, so calling it directly does not mark the
		/// malfunction inactive. The screen FX end and the voice line both need an id belonging to
		/// a local actual player.
		/// </summary>
		public void Stop(bool announce = true, bool stopVisualFX = true, int? photonviewId = null) {
			// End malfunction on the component
			if (_movement != null) {
				_movement.Stop();
			}
			if (_turret != null) {
				_turret.Stop();
			}

			if (_gun != null) {
				_gun.Stop();
			}

			if (_bullet != null) {
				_bullet.Stop();
			}

			if (photonviewId != null && GameManager.Instance.IsLocalActualPlayer(photonviewId.Value)) {
				if (stopVisualFX && GameManager.Instance.LocalActualPlayers.ContainsKey(photonviewId.Value)) {
					var playerData = GameManager.Instance.LocalActualPlayers[photonviewId.Value];
					if (playerData != null && playerData.BotBehaviour != null) {
						if (playerData.BotBehaviour.HudManager != null) {
							if (playerData.BotBehaviour.HudManager.UIScreenFX != null) {
								FX.EndMalfunction(playerData.BotBehaviour.HudManager.UIScreenFX);
							}
						}
					}
				}
				// The announcement does not depend on stopVisualFX; it plays whenever announce is
				// true and the id is local.
				if (announce) {
					FX.MalfunctionVoiceAnnouncement("Malfunction Deactivated".ToLower());
				}
			}
		}

		public void ExtendDuration() {
			// Example: a duration of 6 with a multiplier of 2 becomes 12, while 10 becomes 20 and
			// is then capped to 15.
			var multiplier = Settings.MalfunctionDurationMultiplier;
			_malfunctionDuration *= multiplier;
			if (_malfunctionDuration > 15f) {
				_malfunctionDuration = 15f;
			}
		}

		/// <summary>
		/// Logs one warning with the concrete type of each assigned component, prefixed with
		/// "Extended" when extended is true.
		/// </summary>
		internal void StateMalfunction(bool extended = false) {
			if (_movement != null) {
				Debug.LogWarning((extended ? "Extended" : string.Empty) + "Malfunction is " + _movement.GetType().ToString());
			}
			if (_turret != null) {
				Debug.LogWarning((extended ? "Extended" : string.Empty) + "Malfunction is " + _turret.GetType().ToString());
			}

			if (_gun != null) {
				Debug.LogWarning((extended ? "Extended" : string.Empty) + "Malfunction is " + _gun.GetType().ToString());
			}

			if (_bullet != null) {
				Debug.LogWarning((extended ? "Extended" : string.Empty) + "Malfunction is " + _bullet.GetType().ToString());
			}
		}
	}
}
