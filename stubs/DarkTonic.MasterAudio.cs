// Stand-in for Master Audio (DarkTonic): no audio device; keeps the volumes and logs each sound played.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
        public bool SoundPlayed = true;
    }

    public class MasterAudio : MonoBehaviour
    {
        static MasterAudio instance;

        /// <summary>Test hook: the sound group names played, in order.</summary>
        public static List<string> Played = new List<string>();
        /// <summary>Test hook: volumes given to SetGroupVolume, by group.</summary>
        public static Dictionary<string, float> GroupVolumes = new Dictionary<string, float>();
        /// <summary>Test hook: the volume FadeAllPlaylistsToVolume last went to (fades are instant).</summary>
        public static float PlaylistsVolume = 1f;

        public static float MasterVolumeLevel { get; set; } = 1f;
        public static float PlaylistMasterVolume { get; set; } = 1f;
        public static bool IsWarming => false;

        /// <summary>Created on first use on an object kept across scenes.</summary>
        public static MasterAudio SafeInstance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("MasterAudio");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MasterAudio>();
                }
                return instance;
            }
        }

        /// <summary>Logs "[sound] name" (plus the variation when one is named); delays are not waited.</summary>
        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
        {
            Played.Add(sType);
            Debug.Log("[sound] " + sType + (variationName == null ? "" : " " + variationName));
            return new PlaySoundResult();
        }

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
        {
            PlaySound(sType, volumePercentage, pitch, delaySoundTime, variationName);
            return true;
        }

        /// <summary>Sounds have no length here, so there is nothing playing to fade.</summary>
        public static void FadeOutAllOfSound(string sType, float fadeTime)
        {
        }

        public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
        {
            PlaylistsVolume = targetVolume;
        }

        public static void SetGroupVolume(string sType, float volumeLevel)
        {
            GroupVolumes[sType] = volumeLevel;
        }
    }
}
