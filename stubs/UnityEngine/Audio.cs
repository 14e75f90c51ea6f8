// Stand-in for Unity's audio module (AudioClip, AudioSource playing for the clip's length, AudioListener,
// AudioMixer keeping its exposed floats), Unity Analytics (recording each custom event) and Unity Ads (absent).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioBehaviour : Behaviour { }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : AudioBehaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        float m_Volume = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        // What PlayOneShot was last given (it does not change isPlaying), and how many it was given.
        public AudioClip lastOneShot;
        public float lastOneShotVolume;
        public int oneShotCount;

        // Play state of this very instance: an Instantiate copy starts afresh.
        class Run { public bool playing, paused; public float time, delay; }
        Run run;
        int runOwner;
        Run R { get { if (runOwner != GetInstanceID()) { run = new Run(); runOwner = GetInstanceID(); } return run; } }

        public bool isPlaying { get { return R.playing && !R.paused; } }
        public float time { get { return R.time; } set { R.time = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length); } }

        public void Play() { PlayDelayed(0f); }
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
        public void PlayDelayed(float delay)
        {
            if (clip == null || !isActiveAndEnabled) return;
            Run r = R;
            // As in Unity, Play on a paused source resumes it where it stopped.
            if (r.playing && r.paused) { r.paused = false; return; }
            r.playing = true; r.paused = false; r.time = 0f; r.delay = Math.Max(0f, delay);
        }
        public void Stop() { Run r = R; r.playing = r.paused = false; r.time = 0f; }
        public void Pause() { if (R.playing) R.paused = true; }
        public void UnPause() { R.paused = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            lastOneShot = clip; lastOneShotVolume = volumeScale; oneShotCount++;
        }

        // A temporary object plays the clip at the point and is destroyed when it ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource s = go.AddComponent<AudioSource>();
            s.clip = clip; s.spatialBlend = 1f; s.volume = volume;
            s.Play();
            Destroy(go, clip.length * Math.Max(Time.timeScale, 0.01f));
        }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { Stop(); }

        // Sound runs on real time, whatever Time.timeScale says; the listener's pause holds it.
        internal override void EngineUpdate(float dt)
        {
            Run r = R;
            if (!r.playing || r.paused || AudioListener.pause || !enabled) return;
            float step = Time.unscaledDeltaTime;
            if (r.delay > 0f) { r.delay -= step; if (r.delay >= 0f) return; step = -r.delay; r.delay = 0f; }
            float len = clip == null ? 0f : clip.length;
            r.time += step * Math.Abs(pitch);
            if (r.time < len) return;
            if (loop && len > 0f) r.time %= len;
            else { r.playing = false; r.time = 0f; }
        }
    }

    public class AudioListener : AudioBehaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        // Stand-in: the mixer's groups, a "Master" one to start with.
        public readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        public AudioMixer() { name = "AudioMixer"; AddGroup("Master"); }
        public AudioMixerGroup AddGroup(string groupName)
        {
            var g = new AudioMixerGroup { name = groupName, audioMixer = this };
            groups.Add(g);
            return g;
        }

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return values.Remove(name); }

        // Groups whose name is the path's last part, or all of them for an empty path.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            string last = string.IsNullOrEmpty(subPath) ? "" : subPath.Substring(subPath.LastIndexOf('/') + 1);
            return groups.Where(g => last == "" || g.name == last).ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() { }
        public AudioMixer audioMixer { get; internal set; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        // Every event sent, in order, with a copy of its parameters as they were when sent.
        public static readonly List<(string name, IDictionary<string, object> parameters)> events = new List<(string, IDictionary<string, object>)>();
        public static bool enabled { get; set; } = true;

        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (!enabled) return AnalyticsResult.AnalyticsDisabled;
            events.Add((customEventName, eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    // The game uses nothing from Unity Ads; it is never initialized here.
    public static class Advertisement
    {
        public static bool isInitialized { get { return false; } }
        public static bool isSupported { get { return false; } }
    }
}
