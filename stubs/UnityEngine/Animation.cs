// Stand-in for the Unity engine (UnityEngine): Animator (parameters and placeholder animation events),
// ParticleSystem, AudioClip and AudioSource.
//
// Animator events API (the clips' animation events are art, so the scene setup gives them):
//   animator.AddEvent(string parameter, object value, float delay, string message)
//     parameter null: each time the Animator starts running (enabled on an active object), as a clip that
//                     plays on enable; else when SetBool(parameter, v) changes the bool to v (value equal to v),
//                     or when SetTrigger(parameter) is called (value ignored).
//     After delay seconds, `message` is sent to every script on the Animator's GameObject that declares a
//     method of that name (any access, no parameters), as an animation event does.
//   A pending event is dropped when the Animator stops running, and when its parameter is set again (the
//   state it belonged to was left).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        List<(string parameter, object value, float delay, string message)> events = new List<(string, object, float, string)>();

        public void AddEvent(string parameter, object value, float delay, string message)
        {
            events.Add((parameter, value, delay, message));
        }

        public void SetBool(string name, bool value)
        {
            if (GetBool(name) == value) return;
            parameters[name] = value;
            Fire(name, value);
        }

        internal bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            Fire(name, null);
        }

        void Fire(string parameter, object value)
        {
            Engine.Cancel(this, parameter);
            if (!running) return;
            foreach (var e in events)
            {
                if (e.parameter == parameter && (value == null || Equals(e.value, value))) Later(e.parameter ?? "", e.delay, e.message);
            }
        }

        void Later(string key, float delay, string message)
        {
            Engine.Schedule(this, key, delay, () =>
            {
                if (running) Engine.SendAll(go, message);
            });
        }

        internal override void OnRunning(bool on)
        {
            if (!on)
            {
                Engine.Cancel(this, null);
                return;
            }
            foreach (var e in events)
            {
                if (e.parameter == null) Later("", e.delay, e.message);
            }
        }

        internal override Component CloneComponent()
        {
            var a = (Animator)base.CloneComponent();
            a.parameters = new Dictionary<string, object>(parameters);
            a.events = new List<(string, object, float, string)>(events);
            return a;
        }
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    // Silent: a clip is a name and a length.
    public class AudioClip : Object
    {
        float seconds;

        public float length { get { return seconds; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, seconds = lengthSamples / (float)frequency };
        }
    }

    // Play prints "[audio] <clip name>"; isPlaying holds until the clip's length has run (always, with loop).
    public class AudioSource : Behaviour
    {
        double end = -1;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return end >= 0 && (loop || Engine.time < end) && IsOn; }
        }

        public void Play()
        {
            if (clip == null) return;
            end = Engine.time + clip.length;
            Console.WriteLine("[audio] " + clip.name);
        }

        public void Stop() { end = -1; }
    }
}
