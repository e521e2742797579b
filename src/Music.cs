/*
 * Owns the persistent music and malfunction-effect audio sources and wraps AudioMixer parameters
 * as properties. The volume properties translate between mixer decibels and a linear scale on
 * which 8 is 0 dB. RealMusicVolume, Distortion and Highpass pass raw mixer values. Play sets a
 * flag that FixedUpdate checks so that a new random track starts whenever the current one ends.
 * StartMalfunction ducks the music and raises highpass and distortion. After EndMalfunction,
 * FixedUpdate lowers both step by step.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.Audio;

public class Music : Singleton<Music>
{
    protected Music()
    {
    }

    private AudioSource _music;
    private AudioSource _effect;
    private AudioSource _announcer;
    private Bitcrusher _bitcrusher;
    /// <summary>
    /// 1 while a malfunction is active, 0 otherwise; it holds highpass and distortion in place and
    /// tells StopEffect whether its restore still applies.
    /// </summary>
    private float _dryWet;

    private AudioClip[] _playlist;
    private AudioClip[] _bossPlaylist;
    /// <summary>
    /// Set by Play and cleared by Stop; while true, FixedUpdate replaces a finished track.
    /// </summary>
    private bool _playing;

    /// <summary>
    /// Loaded in Awake; while this is null, every mixer property setter does nothing and every
    /// getter returns NaN.
    /// </summary>
    public AudioMixer AudioMixer { get; set; }

    public float MusicVolume
    {
        get
        {
            // With no mixer, NaN reaches the conversion; NaN < -70 is false, so NaN comes back
            // out.
            float result = float.NaN;
            if (AudioMixer != null)
            {
                AudioMixer.GetFloat("MusicVolume", out result);
            }
            return convertDecibelsToVolume(result);
        }
        set
        {
            if (AudioMixer != null)
            {
                AudioMixer.SetFloat("MusicVolume", convertVolumeToDecibels(value));
            }
        }
    }

    /// <summary>
    /// Raw decibels with no scale conversion; callers pass values already run through
    /// convertVolumeToDecibels.
    /// </summary>
    public float RealMusicVolume
    {
        get
        {
            float result = float.NaN;
            if (AudioMixer != null)
            {
                AudioMixer.GetFloat("MusicVolume", out result);
            }
            return result;
        }
        set
        {
            if (AudioMixer != null)
            {
                AudioMixer.SetFloat("MusicVolume", value);
            }
        }
    }

    public float SfxVolume
    {
        get
        {
            float result = float.NaN;
            if (AudioMixer != null)
            {
                AudioMixer.GetFloat("SfxVolume", out result);
            }
            return convertDecibelsToVolume(result);
        }
        set
        {
            if (AudioMixer != null)
            {
                AudioMixer.SetFloat("SfxVolume", convertVolumeToDecibels(value));
            }
        }
    }

    public float AnnouncerVolume
    {
        get
        {
            float result = float.NaN;
            if (AudioMixer != null)
            {
                AudioMixer.GetFloat("AnnouncerVolume", out result);
            }
            return convertDecibelsToVolume(result);
        }
        set
        {
            if (AudioMixer != null)
            {
                AudioMixer.SetFloat("AnnouncerVolume", convertVolumeToDecibels(value));
            }
        }
    }

    public float MasterVolume
    {
        get
        {
            float result = float.NaN;
            if (AudioMixer != null)
            {
                AudioMixer.GetFloat("MasterVolume", out result);
            }
            return convertDecibelsToVolume(result);
        }
        set
        {
            if (AudioMixer != null)
            {
                AudioMixer.SetFloat("MasterVolume", convertVolumeToDecibels(value));
            }
        }
    }

    public float Distortion
    {
        get
        {
            float result = float.NaN;
            if (AudioMixer != null)
            {
                AudioMixer.GetFloat("Distortion", out result);
            }
            return result;
        }
        set
        {
            if (AudioMixer != null)
            {
                AudioMixer.SetFloat("Distortion", value);
            }
        }
    }

    public float Highpass
    {
        get
        {
            float result = float.NaN;
            if (AudioMixer != null)
            {
                AudioMixer.GetFloat("Highpass", out result);
            }
            return result;
        }
        set
        {
            if (AudioMixer != null)
            {
                AudioMixer.SetFloat("Highpass", value);
            }
        }
    }

    /// <summary>
    /// Saved integer setting from PlayerPrefs, falling back to the Settings default when the key
    /// was never stored.
    /// </summary>
    public int PrefMusicVolume
    {
        get
        {
            if (PlayerPrefs.HasKey("MusicVolume"))
                return PlayerPrefs.GetInt("MusicVolume");
            else
                return System.Convert.ToInt32(Assets.Scripts.Settings.musicVolume);
        }
    }

    public int PrefSfxVolume
    {
        get
        {
            if (PlayerPrefs.HasKey("SfxVolume"))
                return PlayerPrefs.GetInt("SfxVolume");
            else
                return System.Convert.ToInt32(Assets.Scripts.Settings.sfxVolume);
        }
    }

    public int PrefAnnouncerVolume
    {
        get
        {
            if (PlayerPrefs.HasKey("AnnouncerVolume"))
                return PlayerPrefs.GetInt("AnnouncerVolume");
            else
                return System.Convert.ToInt32(Assets.Scripts.Settings.announcerVolume);
        }
    }


    /// <summary>
    /// Linear scale to decibels: 8 gives 0 dB, 10 gives 6 dB and 5 gives -9 dB. 0 is pinned to -80
    /// dB instead of the -24 the formula would give.
    /// </summary>
    private float convertVolumeToDecibels(float volume)
    {
        //0 becomes -80
        float decibels = (volume - 8) * 3;
        if (volume == 0)
        {
            decibels = -80;
        }
        return decibels;
    }

    /// <summary>
    /// Inverse of convertVolumeToDecibels, so -9 dB gives 5. Anything below -70 dB, including the
    /// -80 used for 0, returns 0.
    /// </summary>
    private float convertDecibelsToVolume(float dB)
    {
        if (dB < -70)
        {
            return 0;
        }
        return (dB / 3) + 8;
    }

    private void Awake()
    {
        AudioMixer = Resources.Load<AudioMixer>("Mixer");
        // This object and the two created below are kept across scene loads, so music and effects
        // keep playing.
        DontDestroyOnLoad(gameObject);
        GameObject musicObject = new GameObject("Music");
        DontDestroyOnLoad(musicObject);
        if (musicObject != null)
        {
            _music = musicObject.AddComponent<AudioSource>();
            _music.dopplerLevel = 0;
            _music.spatialBlend = 0;
            _music.playOnAwake = false;
            _music.bypassEffects = false;
            _music.bypassListenerEffects = true;
            _music.bypassReverbZones = true;
            // Looping is off because FixedUpdate picks a new random clip each time one ends.
            _music.loop = false;
            _music.volume = 1;
            _music.outputAudioMixerGroup =
                AudioMixer.FindMatchingGroups("Music").FirstOrDefault();

            _playlist = Resources.LoadAll<AudioClip>("Audio/Music");
            _bossPlaylist = Resources.LoadAll<AudioClip>("Audio/Music Boss");
            _music.clip = GetRandomClip();
        }
        GameObject effectObject = new GameObject("Sound FX");
        DontDestroyOnLoad(effectObject);
        if (effectObject != null)
        {
            _effect = effectObject.AddComponent<AudioSource>();
            _effect.dopplerLevel = 0;
            _effect.spatialBlend = 0;
            _effect.playOnAwake = false;
            _effect.bypassEffects = true;
            _effect.bypassListenerEffects = true;
            _effect.bypassReverbZones = true;
            // Played by StartMalfunction; its length also times StopEffect.
            _effect.clip = (AudioClip) Resources.Load ("Audio/Effects/Effect_02");
            _effect.volume = 1;
            _effect.outputAudioMixerGroup =
                AudioMixer.FindMatchingGroups("Sound Effects").FirstOrDefault();
        }
    }

    private void FixedUpdate()
    {
        if (_music == null)
        {
            return;
        }
        // Outside a malfunction, each fixed step lowers distortion by 0.02 and highpass by 30.
        // From the 0.8 and 1500 that StartMalfunction sets, they reach about zero in 40 and 50
        // steps.
        if (_dryWet == 0)
        {
            if (Distortion > 0)
            {
                Distortion -= 0.02f;
            }
            if (Highpass > 0)
            {
                Highpass -= 30;
            }
        }
        // This is how the playlist advances; after Stop, _playing is false and nothing restarts.
        if (!_music.isPlaying && _playing)
        {
            _music.clip = GetRandomClip();
            _music.Play();
        }
    }

    public void Play()
    {
        if (_music == null)
        {
            return;
        }
        _playing = true;
        // A new track is picked instead of resuming the previous clip.
        _music.clip = GetRandomClip();
        _music.Play();
    }

    public void Stop()
    {
        if (_music == null)
        {
            return;
        }
        _playing = false;
        _music.Stop();
    }

    private AudioClip GetRandomClip()
    {
        // _playlist must hold at least one clip, because this pick runs first even when the boss
        // or menu branch returns something else. The int overload of Random.Range excludes its
        // upper bound, so the index runs from 0 to Length - 1.
        AudioClip clip = _playlist[Random.Range(0, _playlist.Length)];

        // The boss map check comes before the menu check and does not avoid repeating the current
        // clip.
        if (Assets.Scripts.General.GameManager.Instance != null && Assets.Scripts.General.GameManager.Instance.SelectedMap != null && Assets.Scripts.General.GameManager.Instance.SelectedMap.MapName == "Campaign-A-Level-05")
        {
            return _bossPlaylist[Random.Range(0, _bossPlaylist.Length)];
        }

        if (Application.loadedLevelName == "Menu")
        {
            return (AudioClip) Resources.Load ("Audio/Music/Broken-Bots-Arp2");
        }
        // Rerolls recursively until the pick differs from the clip on the source; a single-clip
        // playlist accepts the repeat.
        if (_music != null && clip == _music.clip && _playlist.Length > 1)
        {
            return GetRandomClip();
        }
        return clip;
    }

    private IEnumerator StopEffect(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // Brings the music back up to 60% of the preferred level 2 seconds before the effect clip
        // ends, unless EndMalfunction has already restored it.
        if (_dryWet != 0)
        {
            RealMusicVolume = convertVolumeToDecibels(PrefMusicVolume * 0.6f);
        }
    }

    public void StartMalfunction()
    {
        if (_music == null)
        {
            return;
        }
        // Example: a saved music volume of 8 becomes 1.6, or -19.2 dB; StopEffect later raises it
        // to 4.8, or -9.6 dB.
        RealMusicVolume = convertVolumeToDecibels(PrefMusicVolume * 0.2f);
        _effect.Play();
        _dryWet = 1;
        Highpass = 1500;
        Distortion = 0.8f;
        // EndMalfunction does not cancel this coroutine; it checks _dryWet when it wakes.
        StartCoroutine(StopEffect(_effect.clip.length - 2));
    }

    public void EndMalfunction()
    {
        if (_music == null)
        {
            return;
        }
        // Clearing _dryWet lets FixedUpdate begin lowering highpass and distortion, and it makes a
        // pending StopEffect skip its restore.
        _dryWet = 0;
        // This goes through the scale conversion, so the saved level comes back exactly; for
        // example, 8 returns to 0 dB.
        MusicVolume = PrefMusicVolume;
    }
}
