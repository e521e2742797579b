/*
 * Plays named announcer and gameplay clips one after another on a single audio source routed to
 * the mixer's "Announcer" group. Announce and PlayGameplaySound share one queue. Each call starts
 * a coroutine that waits until _queueDoneTime, then pushes that time forward by the clip's length.
 * Passing overrideQueue cancels every pending clip of either kind and restarts the queue at the
 * current time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.General;
using UnityEngine;

public class Announcer : Singleton<Announcer>
{
    protected Announcer()
    {
    }

    /// <summary>
    /// Keyed by clip asset name; ToDictionary throws if two clips in one folder share a name.
    /// </summary>
    private Dictionary<string, AudioClip> _dictionary = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> _soundfx = new Dictionary<string, AudioClip>();

    private float _queueDoneTime;

    private AudioSource _audioSource;

    private void Awake()
    {
        _dictionary = Resources.LoadAll<AudioClip>("Audio/Announcer").ToDictionary(s => s.name, s => s);
        _soundfx = Resources.LoadAll<AudioClip>("Audio/Gameplay").ToDictionary(s => s.name, s => s);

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

    public void Initialize()
    {
    }

    public void Announce(string announcement, bool overrideQueue = false)
    {
        // Clip names use hyphens, so "game over" is looked up as "game-over"; unknown names are
        // ignored.
        announcement = announcement.Replace(" ", "-");
        if (_dictionary.ContainsKey(announcement))
        {
            if (overrideQueue)
            {
                StopAllCoroutines();
                _audioSource.Stop();
                _queueDoneTime = Time.time;
            }

            // StartCoroutine runs PlayClip up to its first yield at once, so the wait is read
            // before AddTimeToQueue extends the queue; swapping these lines would make each clip
            // wait for its own end.
            StartCoroutine(PlayClip(_dictionary[announcement], _queueDoneTime));
            AddTimeToQueue(_dictionary[announcement].length);
        }
    }

    public void PlayGameplaySound(string soundEffect, bool overrideQueue = false)
    {
        if (_soundfx.ContainsKey(soundEffect))
        {
            if (overrideQueue)
            {
                StopAllCoroutines();
                _audioSource.Stop();
                _queueDoneTime = Time.time;
            }

            StartCoroutine(PlayClip(_soundfx[soundEffect], _queueDoneTime));
            AddTimeToQueue(_soundfx[soundEffect].length);
        }
    }

    /// <summary>
    /// Example: at Time.time 10 with the queue done at 8, a 2.5 s clip sets the end to 12.5; had
    /// the queue ended at 12, a 1 s clip pushes it to 13.
    /// </summary>
    private void AddTimeToQueue(float length)
    {
        if (Time.time > _queueDoneTime)
        {
            _queueDoneTime = Time.time + length;
        }
        else
        {
            _queueDoneTime += length;
        }
    }

    private System.Collections.IEnumerator PlayClip(AudioClip audioclip, float delay)
    {
        // A queue end already in the past gives a zero or negative wait.
        float waitTime = _queueDoneTime - Time.time;
        yield return new WaitForSeconds(waitTime);
        _audioSource.PlayOneShot(audioclip);
    }
}
