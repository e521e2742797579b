/*
 * Static entry points that pass malfunction and music requests on to the given ScreenFX, the Music
 * singleton and the MalfunctionVoice singleton.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Battle
{
    public static class FX
    {
        public static void MalfunctionVoiceAnnouncement(string announcement)
        {
            MalfunctionVoice.Instance.Announce(announcement);
        }

        public static void StartMalfunction(ScreenFX screenFx, string errorAnnouncement, string errorText, float duration, bool distortSound)
        {

            screenFx.StartMalfunction();
            // The screen effect always starts; music distortion and the spoken error happen only
            // when distortSound is set.
            if (distortSound)
            {
                Music.Instance.StartMalfunction();

                if (errorAnnouncement != null)
                {
                    // Lowercased so each word matches a clip name in MalfunctionVoice's lookup.
                    MalfunctionVoice.Instance.Announce(errorAnnouncement.ToLower());
                }
            }
        }

        public static void EndMalfunction(ScreenFX screenFx)
        {
            screenFx.EndMalfunction();
            Music.Instance.EndMalfunction();
        }

        public static void StartMusic()
        {
            Music.Instance.Play();
        }

        public static void StopMusic()
        {
            Music.Instance.Stop();
        }
    }
}
