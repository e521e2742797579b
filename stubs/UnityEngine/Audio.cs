// Stand-in for the Unity engine's audio: AudioSource, and the AudioMixer with its groups and exposed
// parameters. No sound is made; a source plays for its clip's length of game time.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private bool _playing;
        private float _startTime;
        private float _oneShotEnd;
        private float _volume = 1f;
        private bool _loop;
        private bool _playOnAwake = true;
        private float _dopplerLevel = 1f;
        private float _spatialBlend;
        private bool _bypassEffects, _bypassListenerEffects, _bypassReverbZones;
        private AudioMixerGroup _outputAudioMixerGroup;

        public AudioClip clip { get { return _clip; } set { _clip = value; } }
        public float volume { get { return _volume; } set { _volume = value; } }
        public bool loop { get { return _loop; } set { _loop = value; } }
        public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }
        public float dopplerLevel { get { return _dopplerLevel; } set { _dopplerLevel = value; } }
        public float spatialBlend { get { return _spatialBlend; } set { _spatialBlend = value; } }
        public bool bypassEffects { get { return _bypassEffects; } set { _bypassEffects = value; } }
        public bool bypassListenerEffects { get { return _bypassListenerEffects; } set { _bypassListenerEffects = value; } }
        public bool bypassReverbZones { get { return _bypassReverbZones; } set { _bypassReverbZones = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get { return _outputAudioMixerGroup; } set { _outputAudioMixerGroup = value; } }

        /// <summary>True from Play until the clip's length has passed (always, when looping), or while a one-shot sounds; until Stop.</summary>
        public bool isPlaying
        {
            get { return (_playing && _clip != null && (_loop || Time.time < _startTime + _clip.length) || Time.time < _oneShotEnd) && enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>Plays the clip from its start; does nothing while disabled or without a clip.</summary>
        public void Play()
        {
            if (_clip == null || !enabled || !gameObject.activeInHierarchy) return;
            _playing = true;
            _startTime = Time.time;
        }

        /// <summary>Stops the clip and every one-shot.</summary>
        public void Stop() { _playing = false; _oneShotEnd = 0f; }

        /// <summary>Plays a clip over what is playing, without changing clip; it sounds (isPlaying) for its length.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            _oneShotEnd = Mathf.Max(_oneShotEnd, Time.time + clip.length);
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Loaded from a .mixer file: {"groups":["Master","Master/Music",...],"parameters":{"MusicVolume":0,...}}.</summary>
    public class AudioMixer : Object
    {
        private readonly AudioMixerGroup[] _groups;
        private readonly Dictionary<string, float> _parameters;

        internal AudioMixer(string name, IEnumerable<string> groupPaths, Dictionary<string, float> parameters)
        {
            this.name = name;
            _groups = groupPaths.Select(path => new AudioMixerGroup(path)).ToArray();
            _parameters = new Dictionary<string, float>(parameters);
        }

        /// <summary>The value of an exposed parameter; false (and 0) when it is not exposed.</summary>
        public bool GetFloat(string name, out float value)
        {
            return _parameters.TryGetValue(name, out value);
        }

        /// <summary>Sets an exposed parameter; false when it is not exposed.</summary>
        public bool SetFloat(string name, float value)
        {
            if (!_parameters.ContainsKey(name)) return false;
            _parameters[name] = value;
            return true;
        }

        /// <summary>The groups whose path (from the master group, "/"-separated) holds the given run of names.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return _groups.Where(g => ("/" + g._path + "/").Contains("/" + subPath.Trim('/') + "/")).ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
        internal readonly string _path;
        internal AudioMixerGroup(string path)
        {
            _path = path;
            name = path.Substring(path.LastIndexOf('/') + 1);
        }
    }
}
