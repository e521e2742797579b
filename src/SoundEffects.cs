/*
 * Plays named clips from "Audio/SoundEffects" on one source in the mixer's "Sound Effects" group,
 * dropping requests that arrive too quickly.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.General;
using UnityEngine;

public class SoundEffects : Singleton<SoundEffects>
{
    protected SoundEffects()
    {
    }

    private Dictionary<string, AudioClip> _dictionary = new Dictionary<string, AudioClip>();

    private AudioSource _audioSource;

    private float _lastFireTime;

    private void Awake()
    {
        _dictionary = Resources.LoadAll<AudioClip>("Audio/SoundEffects").ToDictionary(s => s.name, s => s);

        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.dopplerLevel = 0;
        _audioSource.spatialBlend = 0;
        _audioSource.playOnAwake = false;
        _audioSource.bypassEffects = true;
        _audioSource.bypassListenerEffects = true;
        _audioSource.bypassReverbZones = true;
        _audioSource.volume = 1;
        _audioSource.outputAudioMixerGroup = Music.Instance.AudioMixer.FindMatchingGroups("Sound Effects").FirstOrDefault();
    }

    public void PlaySoundEffect(string soundEffect)
    {
        // Any request within 0.05 s of the last played sound is dropped, whatever its name. If the
        // last sound played at 3.00, a request at 3.04 is skipped and one at 3.06 plays. An
        // unknown name makes the indexer throw.
        if (Time.time > _lastFireTime + 0.05f)
        {
            _audioSource.PlayOneShot(_dictionary[soundEffect]);
            _lastFireTime = Time.time;
        }
    }
}
