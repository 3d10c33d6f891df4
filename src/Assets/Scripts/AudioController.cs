using System.Collections.Generic;
using OBTAVEL_Prototype;
using UnityEngine;

// Plays the clips by name through AudioSources on one object that lives through the scenes: sounds play to their
// end, a stream (a loop, a voice line) plays on its own source until it is stopped by name or replaced, and the
// narrator's lines play one at a time on ReaderSource.
public class AudioController : MonoBehaviour
{
    private static AudioController instance;

    private AudioSource readerSource;
    private Dictionary<string, AudioSource> streams = new Dictionary<string, AudioSource>();
    private List<AudioSource> sounds = new List<AudioSource>();

    public static AudioSource ReaderSource
    {
        get { return Instance.readerSource; }
    }

    private static AudioController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("AudioController").AddComponent<AudioController>();
                instance.readerSource = instance.gameObject.AddComponent<AudioSource>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public static void PlaySound(string name)
    {
        AudioSource source = Instance.sounds.Find(s => !s.isPlaying);
        if (source == null)
        {
            source = Instance.gameObject.AddComponent<AudioSource>();
            Instance.sounds.Add(source);
        }
        PlayStream(source, name);
    }

    public static void PlayStream(string name, bool loop = false, bool async = false)
    {
        AudioSource source;
        if (!Instance.streams.TryGetValue(name, out source))
        {
            source = Instance.gameObject.AddComponent<AudioSource>();
            Instance.streams.Add(name, source);
        }
        PlayStream(source, name, loop, async);
    }

    public static void PlayStream(AudioSource source, string name, bool loop = false, bool async = false)
    {
        source.clip = LanguageAudio.GetSoundByName(name);
        source.loop = loop;
        source.Play();
    }

    public static void StopStream(string name)
    {
        AudioSource source;
        if (Instance.streams.TryGetValue(name, out source))
            source.Stop();
    }

    public static void ReleaseStreams()
    {
        foreach (var source in Instance.streams.Values)
        {
            source.Stop();
        }
        Instance.readerSource.Stop();
    }

    public static float GetClipLenght(string name)
    {
        return LanguageAudio.GetSoundByName(name).length;
    }
}
