/*
 * Compiles sound, ambient and music script keywords into one command that Execute sends to
 * SoundManager or MusicManager. Compile sets the private type from the keyword. Music-only
 * keywords and FadeInMusic read their own arguments and return early. The remaining keywords fall
 * through to a shared loop that loads every later word as an AudioClip into soundBatch. Execute
 * then reads the first clip, or the whole batch, according to type.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("PlaySoundBatch")]
    [CommandCompilerData("PlaySound", 1)]
    [CommandCompilerData("PlayLoopedSound", 1)]
    [CommandCompilerData("StopSound", 1)]
    [CommandCompilerData("PlayAmbient", 1)]
    [CommandCompilerData("StopAmbient", 0)]
    [CommandCompilerData("PauseMusic", 0)]
    [CommandCompilerData("ResumeMusic", 0)]
    [CommandCompilerData("FadeInMusic", 2)]
    [CommandCompilerData("StopMusic", 0)]
    [CommandCompilerData("StopAllSounds", 0)]
    [CommandCompilerData("PlayMusic", 1)]
    public class PlaySound : GameCommand
    {
        private enum SoundType
        {
            SoundBatch,
            Play,
            Looped,
            StopSound,
            Ambient,
            StopAmbient,
            MusicPause,
            MusicResume,
            MusicFadeIn,
            MusicStop,
            MusicPlay,
            StopAllSounds,
        }

        /// <summary>
        /// Holds the source returned for a looped sound, so a later Execute does not start a second
        /// loop while the first one is still playing.
        /// </summary>
        private AudioSource playedSound;

        private string MusicName;
        /// <summary>
        /// Has one slot for each word after the keyword. A slot stays null for the word "null" or
        /// for a clip that couldn't be loaded.
        /// </summary>
        private AudioClip[] soundBatch;
        private SoundType type;

        /// <summary>
        /// The two FadeInMusic arguments, in script order, passed to MusicManager.FadeIn.
        /// </summary>
        private float zeroVolumeLength, fadeInLength;

        public override bool Execute()
        {
            switch (type)
            {
                case SoundType.Ambient:
                    // Only the first clip is used, and it is passed on even when null.
                    SoundManager.PlayAmbient(soundBatch[0]);
                    break;
                case SoundType.SoundBatch:
                    SoundManager.PlaySoundBatch(soundBatch);
                    break;
                case SoundType.Looped:
                    if (soundBatch[0] != null)
                    {
                        // A new loop starts only when no source is held or the held one has
                        // stopped.
                        if (playedSound == null || !playedSound.isPlaying)
                            playedSound = SoundManager.PlaySoundLooped(soundBatch[0]);
                    }
                    break;
                case SoundType.Play:
                    if (soundBatch[0] != null) SoundManager.PlaySound(soundBatch[0]);
                    break;
                case SoundType.StopAmbient:
                    SoundManager.StopAmbient();
                    break;
                case SoundType.StopSound:
                    if (soundBatch[0] != null) SoundManager.StopSound(soundBatch[0]);
                    break;
                case SoundType.MusicPause:
                    MusicManager.Paused = true;
                    break;
                case SoundType.MusicResume:
                    MusicManager.Paused = false;
                    break;
                case SoundType.MusicFadeIn:
                    MusicManager.FadeIn(zeroVolumeLength, fadeInLength);
                    break;
                case SoundType.MusicStop:
                    MusicManager.StopMusic();
                    break;
                case SoundType.StopAllSounds:
                    SoundManager.StopAllSounds();
                    break;
                case SoundType.MusicPlay:
                    // The music is looked up again at run time; the lookup in Compile only reports
                    // a missing name early.
                    var mus = ScreenMaster.GetMusic(MusicName);
                    if (mus == null) Debug.LogError("Can't find music " + MusicName);
                    else MusicManager.PlayMusic(mus);
                    break;

            }
            return true;
        }

        public override void Compile(Compiler cc, string[] words)
        {
            // Cases that return need no clips. Cases that break go on to the shared clip-loading
            // loop below.
            switch (words[0])
            {
                case "PlayLoopedSound":
                    type = SoundType.Looped;
                    break;
                case "StopSound":
                    type = SoundType.StopSound;
                    break;
                case "PlaySound":
                    type = SoundType.Play;
                    break;
                case "PlayAmbient":
                    type = SoundType.Ambient;
                    break;
                case "StopAmbient":
                    type = SoundType.StopAmbient;
                    return;
                case "PauseMusic":
                    type = SoundType.MusicPause;
                    return;
                case "ResumeMusic":
                    type = SoundType.MusicResume;
                    return;
                case "FadeInMusic":
                    type = SoundType.MusicFadeIn;
                    // Parsed with the invariant culture, as WaitSeconds does.
                    if (!Single.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out zeroVolumeLength))
                        Debug.LogError("Can't parse " + words[1] + " as float - line " + cc.currentLineIndex);
                    if (!Single.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out fadeInLength))
                        Debug.LogError("Can't parse " + words[2] + " as float - line " + cc.currentLineIndex);
                    return;
                case "PlaySoundBatch":
                    type = SoundType.SoundBatch;
                    break;
                case "StopMusic":
                    type = SoundType.MusicStop;
                    return;
                case "StopAllSounds":
                    type = SoundType.StopAllSounds;
                    return;
                case "PlayMusic":
                    type = SoundType.MusicPlay;
                    MusicName = words[1];
                    // This lookup only validates the name; Execute does its own lookup.
                    var mus = ScreenMaster.GetMusic(MusicName);
                    if (mus == null) Debug.LogError("Can't find music " + MusicName);
                    return;
            }
            // A one-slot array of null keeps Execute's soundBatch[0] in range, so the null checks
            // simply skip playback.
            if (words.Length < 2)
            {
                Debug.LogError("Not enough parameters for sound control!!!");
                soundBatch = new AudioClip[1];
                return;
            }
            // For example, "PlaySoundBatch a null Sounds/Music/x" gives three slots:
            // "Sounds/Objects/a", null, and "Sounds/Music/x".
            soundBatch = new AudioClip[words.Length - 1];
            for (var i = 1; i < words.Length; i++)
            {
                var nextSound = words[i];
                if (nextSound == "null") continue;
                if (!nextSound.StartsWith("Sounds/"))
                    nextSound = "Sounds/Objects/" + nextSound;

                AudioClip cs = Resources.Load(nextSound, typeof(AudioClip)) as AudioClip;
                // A missing clip leaves its slot null, so the rest of the batch still loads.
                if (cs == null)
                    Debug.LogError("Can't find audio file " + nextSound);
                else
                    soundBatch[i - 1] = cs;
            }
        }
    }
}
