/*
 * On Start, applies the saved music, effects and announcer volumes, sets the master volume to 2.4
 * on PS4 and starts the music. It then restores saved keyboard and mouse bindings for the Rewired
 * player with id 0 only.
 */
using System.Collections.Generic;
using Assets.Scripts.Enumerations;
using Rewired;
using UnityEngine;

public class LoadPlayerPrefs : MonoBehaviour
{
    private void Start()
    {
        Singleton<Music>.Instance.MusicVolume = Singleton<Music>.Instance.PrefMusicVolume;
        Singleton<Music>.Instance.SfxVolume = Singleton<Music>.Instance.PrefSfxVolume;
        Singleton<Music>.Instance.AnnouncerVolume = Singleton<Music>.Instance.PrefAnnouncerVolume;

        if (Application.platform == RuntimePlatform.PS4)
        {
            Singleton<Music>.Instance.MasterVolume = 2.4f;
        }
        Singleton<Music>.Instance.Play();

        // We need to load the bindings for the local computer here
        var players = ReInput.players.AllPlayers;
        for (var i = 0; i < players.Count; i++)
        {
            var player = players[i];

            // Every other player is skipped.
            if (player.id != 0)
                continue;
     
            // for the local player, we need to add the saved maps.
            if (PlayerPrefs.HasKey("Keyboard Controls"))
            {
               // The saved XML string is added as a map for controller 0. If the key is absent,
               // the default maps stay as they are.
               player.controllers.maps.AddMapsFromXml(ControllerType.Keyboard, 0, new List<string>() { PlayerPrefs.GetString("Keyboard Controls") });
            }

            if (PlayerPrefs.HasKey("Mouse Controls"))
            {
                player.controllers.maps.AddMapsFromXml(ControllerType.Mouse, 0, new List<string>() { PlayerPrefs.GetString("Mouse Controls") });
            }
        }
    }
}
