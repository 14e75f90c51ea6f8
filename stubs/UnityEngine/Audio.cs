// Stand-in for Unity's audio module (AudioClip, AudioSource playing for the clip's length, AudioListener,
// AudioMixer keeping its exposed floats), Unity Analytics (recording each custom event) and Unity Ads (absent).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public class AudioBehaviour : Behaviour { }

    public class AudioSource : AudioBehaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        float m_Volume = 1f;
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }

        // What PlayOneShot was last given (it does not change isPlaying).
        public AudioClip lastOneShot;

        // Play state of this very instance: an Instantiate copy starts afresh.
        class Run { public bool playing, paused; public float time, delay; }
        Run run;
        int runOwner;
        Run R { get { return PerInstance.Of(this, ref run, ref runOwner); } }

        public bool isPlaying { get { return R.playing && !R.paused; } }
        public float time { get { return R.time; } }

        public void Play() { PlayDelayed(0f); }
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
            lastOneShot = clip;
        }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { Stop(); }

        // Sound runs on real time, whatever Time.timeScale says.
        internal override void EngineUpdate(float dt)
        {
            Run r = R;
            if (!r.playing || r.paused || !enabled) return;
            float step = Time.unscaledDeltaTime;
            if (r.delay > 0f) { r.delay -= step; if (r.delay >= 0f) return; step = -r.delay; r.delay = 0f; }
            float len = clip == null ? 0f : clip.length;
            r.time += step * Math.Abs(pitch);
            if (r.time < len) return;
            r.playing = false; r.time = 0f;
        }
    }

    public class AudioListener : AudioBehaviour { }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public AudioMixer() { name = "AudioMixer"; }
        // Stand-in: a new group of the mixer.
        public AudioMixerGroup AddGroup(string groupName) { return new AudioMixerGroup { name = groupName }; }

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() { }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // Every event sent, in order, with a copy of its parameters as they were when sent.
        public static readonly List<(string name, IDictionary<string, object> parameters)> events = new List<(string, IDictionary<string, object>)>();

        public static void CustomEvent(string customEventName) { CustomEvent(customEventName, null); }
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add((customEventName, eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
        }
    }
}

namespace UnityEngine.Advertisements
{
    // The game uses nothing from Unity Ads: this only gives its `using UnityEngine.Advertisements` a namespace.
    public static class Advertisement { }
}
