/*
 * Speaks a sentence by playing one clip per word. Each word is scheduled to start once the earlier
 * words' clips have had time to finish. Clips load from "Announcers/" plus voice and play on one
 * source in the mixer's "Announcer" group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.General;
using UnityEngine;
using Random = UnityEngine.Random;

public class MalfunctionVoice : Singleton<MalfunctionVoice>
{
    protected MalfunctionVoice()
    {
    }

    public void Initialize()
    {
    }

    private Dictionary<string, AudioClip> _dictionary = new Dictionary<string, AudioClip>();
    private AudioSource _audioSource;
    private float _delay;

    public string voice = "Toon";

    private void Awake()
    {
        // voice is read only here, so changing it after Awake leaves the loaded clips unchanged.
        _dictionary = Resources.LoadAll<AudioClip>("Announcers/" + voice).ToDictionary(s => s.name, s => s);
        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.dopplerLevel = 0;
        _audioSource.spatialBlend = 0;
        _audioSource.playOnAwake = false;
        _audioSource.bypassEffects = true;
        _audioSource.bypassListenerEffects = true;
        _audioSource.bypassReverbZones = true;
        _audioSource.volume = 1;
        _audioSource.outputAudioMixerGroup =
            Music.Instance.AudioMixer.FindMatchingGroups("Announcer").FirstOrDefault();
    }

    public void Announce(string announcement)
    {
        string[] splitAnnouncement = announcement.Split(' ');
        foreach (string word in splitAnnouncement)
        {
            // Each word must match a clip name exactly or the indexer throws. Example: words of
            // 0.4 s and 0.6 s start after 0 and 0.4 s.
            StartCoroutine(Say(_dictionary[word], _delay));
            _delay = _delay + _dictionary[word].length;
        }
        // Reset so each call is timed from its own start.
        _delay = 0;
    
    }

    private IEnumerator Say(AudioClip audioclip, float delay)
    {   
        yield return new WaitForSeconds(delay);
        _audioSource.clip = audioclip;
        // Setting clip and calling Play cuts off whatever this source is still playing.
        _audioSource.Play();
    }
}
