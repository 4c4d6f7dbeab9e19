// Stand-in for the Master Audio plug-in (DarkTonic.MasterAudio): logs the sounds it is asked to play and keeps its mute flags.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    /// <summary>
    /// Stand-in for Master Audio's mixer object: there is no audio here, so each sound it is asked
    /// to play is written to the log unless the mixer is muted. Without a MasterAudio object in the
    /// scene nothing plays.
    /// </summary>
    public class MasterAudio : MonoBehaviour
    {
        private static MasterAudio s_Instance;

        /// <summary>Sound effects muted.</summary>
        public static bool MixerMuted { get; set; }

        /// <summary>Music playlists muted.</summary>
        public static bool PlaylistsMuted { get; set; }

        /// <summary>The MasterAudio object of the scene, or null.</summary>
        public static MasterAudio Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<MasterAudio>();
                }
                return s_Instance;
            }
        }

        /// <summary>Plays a sound group once; false when nothing was played.</summary>
        public static bool PlaySoundAndForget(string sType)
        {
            return Play(sType) != null;
        }

        /// <summary>Plays a sound group; null when nothing was played.</summary>
        public static PlaySoundResult PlaySound(string sType)
        {
            return Play(sType);
        }

        /// <summary>Stops every sound of the mixer.</summary>
        public static void StopMixer()
        {
            Debug.Log("MasterAudio: stop mixer");
        }

        private static PlaySoundResult Play(string sType)
        {
            if (Instance == null)
            {
                return null;
            }
            // A muted mixer still plays, silently.
            if (!MixerMuted)
            {
                Debug.Log("MasterAudio: play " + sType);
            }
            return new PlaySoundResult(new SoundGroupVariation(sType));
        }
    }

    /// <summary>Stand-in for Master Audio's answer to PlaySound.</summary>
    public class PlaySoundResult
    {
        public PlaySoundResult(SoundGroupVariation variation)
        {
            ActingVariation = variation;
        }

        /// <summary>The variation that plays the sound.</summary>
        public SoundGroupVariation ActingVariation { get; private set; }
    }

    /// <summary>Stand-in for Master Audio's playing sound variation.</summary>
    public class SoundGroupVariation
    {
        private readonly string m_Sound;

        public SoundGroupVariation(string sound)
        {
            m_Sound = sound;
        }

        /// <summary>Fades the sound out at once.</summary>
        public void FadeOutNow()
        {
            Debug.Log("MasterAudio: fade out " + m_Sound);
        }
    }
}
