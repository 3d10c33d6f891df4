using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL_Prototype
{
    // The clips of the sounds and the narrator's lines, found by name among the clips the scene gives.
    // A clip the scene does not give is missing art: a second of silence stands in for it.
    public class LanguageAudio : MonoBehaviour
    {
        [SerializeField]
        private AudioClip[] clips = new AudioClip[0];

        private static LanguageAudio instance;
        private static Dictionary<string, AudioClip> silentClips = new Dictionary<string, AudioClip>();

        private void Awake()
        {
            instance = this;
        }

        public static AudioClip GetSoundByName(string name)
        {
            if (instance != null)
            {
                foreach (var clip in instance.clips)
                {
                    if (clip.name == name)
                        return clip;
                }
            }

            AudioClip silentClip;
            if (!silentClips.TryGetValue(name, out silentClip) || silentClip == null)
            {
                silentClip = AudioClip.Create(name, 44100, 1, 44100, false);
                silentClips[name] = silentClip;
            }
            return silentClip;
        }
    }
}
