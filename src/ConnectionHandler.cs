/*
 * Prepares the menu scene's network state and shows connection status. Awake resets match-related
 * PlayerPrefs and writes a default PlayerConfig for each split-screen slot that lacks one. It then
 * either connects to the name server and pings regions 2 s later, or connects directly when a best
 * region is already stored. Start schedules CheckConnection every 10 s to keep retrying. Update
 * redraws connectionMessage every frame with either a failure countdown or the connected region,
 * prefixed by any red "disconnected" note kept in PlayerPrefs.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Enumerations;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ConnectionHandler : Singleton<ConnectionHandler> {
	public Text connectionMessage;

	/// <summary>
	/// Null until Start runs; Update draws nothing before then.
	/// </summary>
	private float? _lastCheckedTime;

	private bool _pinged;

	/// <summary>
	/// Starts at -10 so it lies in the past before any attempt has been made.
	/// </summary>
	private float _lastConnectionAttempt = -10f;
	public float LastConnectionAttempt {
		get {
			return _lastConnectionAttempt;
		}
		set {
			_lastConnectionAttempt = value;
		}
	}

	/// <summary>
	/// Used both as the CheckConnection repeat interval and as the length of the countdown shown in
	/// Update.
	/// </summary>
	private float checkNetworkDelay = 10f;

	/// <summary>
	/// Red rich-text prefix built from the "disconnected" pref; stays empty when that pref is
	/// absent.
	/// </summary>
	private string _disconnected = string.Empty;

	void Awake() {
		Application.targetFrameRate = 60;

		// These prefs are reset on every Awake. Booleans are stored as bool.ToString() strings,
		// and Match Duration is set to -1.
		PlayerPrefs.SetString("OfflineMode", false.ToString());
		PlayerPrefs.SetString("Game Type", string.Empty);
		PlayerPrefs.SetString("Selected Map", string.Empty);
		PlayerPrefs.SetString("TournamentInProgress", false.ToString());
		PlayerPrefs.SetFloat("Match Duration", -1);
		PlayerPrefs.SetString("Private Mode", false.ToString());
		PlayerPrefs.SetString("noaiplayers", false.ToString());

		// Existing configs are kept; only missing slots get the default team, turret, two skills
		// and four passives.
		for (int i = 0; i < Settings.MaxNumberOfSplitscreenPlayers; i++) {
			if (!PlayerPrefs.HasKey("PlayerConfig" + i)) {
				var config = new PlayerConfig();
				config.Team = Teams.A;
				config.Turret = "A";
				config.Skills = new List<string>();
				config.Passives = new List<string>();

				config.Skills.Add("Skill-Heal");
				config.Skills.Add("Skill-Shockwave");

				config.Passives.Add("Passive-Fire rate");
				config.Passives.Add("Passive-Health");
				config.Passives.Add("Passive-Regenerate");
				config.Passives.Add("Passive-Damage");

				PlayerPrefs.SetString("PlayerConfig" + i, Singleton<assets.Scripts.Helpers.SerializationHelper>.Instance.Serialize(config, typeof (PlayerConfig)));
			}
		}
		// Writes the changed prefs to disk.
		PlayerPrefs.Save();

		// A stored best region of none means no region has been chosen yet.
		if (PhotonHandler.BestRegionCodeInPreferences == CloudRegionCode.none) {
			// this should run first
			// connect to the name server
			PhotonNetwork.networkingPeer.ConnectToNameServer();
			// run pinging after two seconds for the secondary regions
			Invoke("PingAvailableRegionsAndConnectToBest", 2f);
		} else {
			// does normal connection lookup for this region
			ConnectToPhoton();
		}
	}

	/// <summary>
	/// Invoke calls methods on this behaviour by name, so this wrapper forwards to the static
	/// PhotonHandler method.
	/// </summary>
	private void PingAvailableRegionsAndConnectToBest() {
		PhotonHandler.PingAvailableRegionsAndConnectToBest();
	}

	/// <summary>
	/// Starts a connection when idle. While connecting, it retries only after MaxConnectingDuration
	/// has passed since LastConnectionAttempt.
	/// </summary>
	private void ConnectToPhoton() {
		if (!PhotonNetwork.connectedAndReady && !PhotonNetwork.connecting) {
			LastConnectionAttempt = Time.time;
			PhotonNetwork.ConnectToBestCloudServer(Settings.VersionNumber);
		} else if (!PhotonNetwork.connectedAndReady && LastConnectionAttempt + Settings.MaxConnectingDuration < Time.time) {
			PhotonNetwork.ConnectToBestCloudServer(Settings.VersionNumber);
		}
	}

	// Use this for initialization
	void Start() {
		// The first check runs immediately and then every checkNetworkDelay seconds; each check
		// also resets _lastCheckedTime for the countdown.
		InvokeRepeating("CheckConnection", 0f, checkNetworkDelay);
		_lastCheckedTime = Time.time;
		if (PlayerPrefs.HasKey("disconnected")) {
			_disconnected = PlayerPrefs.GetString("disconnected").ToUpper();
			_disconnected = "<color=#FF0000>" + _disconnected + "</color>\n";
		}

		if (connectionMessage) {
			// Requires a CanvasGroup on the label. It stays hidden until ShowLabel runs 1 s later.
			connectionMessage.GetComponent<CanvasGroup>().alpha = 0f;
		}
		Invoke("ShowLabel", 1f);
	}

	// Update is called once per frame
	void Update() {
		if (_lastCheckedTime == null) {
			return;
		}

		// Seconds until the next check, clamped at zero. A check at 20 with the time now 27.3
		// gives 2.7, which ToString("0") rounds to "3".
		var timeLeft = ((float) _lastCheckedTime + checkNetworkDelay) - Time.time;
		if (timeLeft < 0) {
			timeLeft = 0;
		}

		// A missing cloud region counts as disconnected even when the client reports it is ready.
		if (!PhotonNetwork.connectedAndReady || PhotonNetwork.networkingPeer.CloudRegion == CloudRegionCode.none) {
			if (connectionMessage) {
				// The translated term is used as a format string, so any {0} it contains receives
				// the seconds left.
				connectionMessage.text = _disconnected + string.Format("<color=#FF0000>" + I2.Loc.LocalizationManager.GetTermTranslation("connect-failed").ToUpper() + "</color>", timeLeft.ToString("0")).ToUpper();
			}
		} else {
			if (connectionMessage) {
				// The region enum's name is also used as a localization term key.
				connectionMessage.text = _disconnected + I2.Loc.LocalizationManager.GetTermTranslation("connect-success").ToUpper() + " : " + I2.Loc.LocalizationManager.GetTermTranslation("connect-connected").ToUpper() + " " + I2.Loc.LocalizationManager.GetTermTranslation(PhotonNetwork.networkingPeer.CloudRegion.ToString()).ToUpper();
			}
		}
	}

	void CheckConnection() {
		// Resets the countdown base, then applies the same retry rules as ConnectToPhoton.
		_lastCheckedTime = Time.time;
		if (!PhotonNetwork.connectedAndReady && !PhotonNetwork.connecting) {
			LastConnectionAttempt = Time.time;
			PhotonNetwork.ConnectToBestCloudServer(Settings.VersionNumber);
		} else if (!PhotonNetwork.connectedAndReady && LastConnectionAttempt + Settings.MaxConnectingDuration < Time.time) {
			PhotonNetwork.ConnectToBestCloudServer(Settings.VersionNumber);
		}
	}

	void ShowLabel() {
		if (connectionMessage) {
			connectionMessage.GetComponent<CanvasGroup>().alpha = 1f;
		}
	}
}
