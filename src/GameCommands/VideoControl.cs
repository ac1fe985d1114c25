/*
 * Plays a video through GameMaster and controls the movie player's audio volume. For the play
 * commands, the first Execute call starts the video, sets playing and returns false. Later calls
 * return false while FSMoviePlayer.IsPlaying is true, then clear playing and return true. The
 * volume commands finish on their first call. Push and Pop share a static stack across all
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("PlayVideo", 2)]
    [CommandCompilerData("PlaySkippableVideo", 2)]
    [CommandCompilerData("SetVideoVolume", 1)]
    [CommandCompilerData("PushVideoVolume", 0)]
    [CommandCompilerData("PopVideoVolume", 0)]
    public class VideoControl : GameCommand
    {
        private enum VideoControlEnum
        {
            Play,
            PlaySkippable,
            SetVolume,
            PushVolume,
            PopVolume
        }

        /// <summary>
        /// Shared by every VideoControl. Stack.Pop throws on an empty stack, so each PopVideoVolume
        /// needs an earlier PushVideoVolume.
        /// </summary>
        public static Stack<float> VolumeControl = new Stack<float>();
        private VideoControlEnum commandType;
        public float Volume;
        public override bool IsExecuting { get { return FSMoviePlayer.IsPlaying; } }
        public string VideoFile;
        public string AudioFile;
        /// <summary>
        /// Set once playback starts, so later calls only poll the player instead of starting the
        /// video again.
        /// </summary>
        private bool playing;
        public override bool Execute()
        {
            if (playing == false)
            {
                switch (commandType)
                {

                    case VideoControlEnum.Play:
                        GameMaster.PlayVideo(VideoFile, AudioFile, false);
                        playing = true;
                        return false;
                    case VideoControlEnum.PlaySkippable:
                        GameMaster.PlayVideo(VideoFile, AudioFile, true);
                        // The skippable variant also turns on the skip text.
                        FSMoviePlayer.ShowSkipText = true;
                        playing = true;
                        return false;
                    case VideoControlEnum.PopVolume:
                        FSMoviePlayer.AudioTrackVolume = VolumeControl.Pop();
                        return true;
                    case VideoControlEnum.PushVolume:
                        VolumeControl.Push(FSMoviePlayer.AudioTrackVolume);
                        return true;
                    case VideoControlEnum.SetVolume:
                        // Volume runs from 0 to 1, checked in Compile.
                        FSMoviePlayer.AudioTrackVolume = Volume;
                        return true;
                }
                
            }
            // Only the play commands reach this point, because the volume cases return inside the
            // switch.
            if (FSMoviePlayer.IsPlaying) 
                return false;
            playing = false;
            return true; 
        }


        public override void Compile(Compiler cc, string[] words)
        {
            switch (words[0])
            {
                case "PlayVideo":
                    commandType = VideoControlEnum.Play;
                    VideoFile = words[1];
                    AudioFile = words[2];
                    break;
                case "PlaySkippableVideo":
                    commandType = VideoControlEnum.PlaySkippable;
                    VideoFile = words[1];
                    AudioFile = words[2];
                    break;
                case "SetVideoVolume":
                    commandType = VideoControlEnum.SetVolume;
                    if (!Single.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out Volume))
                        Debug.LogError("Can't parse " + words[1] + " as float - line " + cc.currentLineIndex);

                    if (Volume < 0f || Volume > 1f)
                        Debug.LogError("Wrong alpha value " + Volume + " on line " + cc.currentLineIndex);
                    break;
                case "PushVideoVolume":
                    commandType = VideoControlEnum.PushVolume;
                    break;
                case "PopVideoVolume":
                    commandType = VideoControlEnum.PopVolume;
                    break;
            }
            // A script word of "null" means the video has no audio file.
            if (AudioFile == "null")
                AudioFile = null;
        }
    }
}
