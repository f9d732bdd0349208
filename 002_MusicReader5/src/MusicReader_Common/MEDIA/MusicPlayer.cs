/*
 * Plays one loaded song at a time through one of two backends: .mid files go to a managed
 * MidiPlayer, and everything else goes to an Android MediaPlayer. Every control method checks
 * midiPlayer first, so a non-null midiPlayer means the MIDI backend is active; unloadSong setting
 * it to null hands control back to the MediaPlayer. setSong turns a file record into a path,
 * copies the file into the temp folder and passes it to setFilePath, which loads it into the
 * matching backend. SoundRecorder calls setFilePath directly with a recording's path. getState
 * reports fixed strings that other code compares against.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using Android.Media;
using COMMON.MEDIA;
using System.IO;
using Java.Net;
using Android.Content;
using Commons.Music.Midi;
using NVorbis.Ogg;
using NVorbis;
using COMMON.MEDIA.Utils;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using MusicReader5;
using BrowserWindow = MusicReader5.BrowserWindow;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace MusicReader_Common.MEDIA
{
    public class MusicPlayer
    {
        private MediaPlayer _androidPlayer = new MediaPlayer();
        private string currentState = "Awaiting action";
        private string loaded_file_path = "";
        private MidiPlayer midiPlayer;
        /// <summary>
        /// playPause sets this when it pauses the MediaPlayer and clears it when it resumes, and
        /// stop also clears it. getState uses it to tell "Paused" from "Stopped", since IsPlaying
        /// is false in both.
        /// </summary>
        private bool paused;
        /// <summary>
        /// 0 when nothing is loaded; getPosition and getDuration then return 0 for the MediaPlayer
        /// backend.
        /// </summary>
        private long loaded_file_id;
        private static MusicPlayer sharedInstance = null;
        public MusicPlayer()
        {
            
        }
        /// <summary>
        /// Creates the shared instance on first use. The constructor is public, so other instances
        /// can still be made.
        /// </summary>
        public static MusicPlayer getInstance()
        {
            if (sharedInstance == null)
                sharedInstance = new MusicPlayer();
            return sharedInstance;
        }
        /// <summary>
        /// For the MediaPlayer, paused is first set to whether it was playing, then the matching
        /// call is made: a playing player is paused, any other is started.
        /// </summary>
        public void playPause()
        {
            if (midiPlayer != null)
            {
                if (midiPlayer.State.Equals(PlayerState.Playing))
                    midiPlayer.Pause();
                else
                    midiPlayer.PlayAsync();
            }
            else
            {
                if (_androidPlayer.IsPlaying)
                    paused = true;
                else
                    paused = false;

                if (paused)
                    _androidPlayer.Pause();
                else
                    _androidPlayer.Start();
            }
        }

        public void stop()
        {
            if (midiPlayer != null)
            {
                midiPlayer.Stop();
            }
            else if (_androidPlayer != null)
            {
                paused = false;
                // An Android MediaPlayer that was stopped must be prepared again before it can
                // start, so the song is reloaded through setSong, which ends in Prepare.
                _androidPlayer.Stop();
                setSong(loaded_file_id);
            }
        }

        private static long loaded_file__id_recorder = 5L;
        /// <summary>
        /// When file_id is the marker value 5 (stop() reloading a recording that setFilePath
        /// loaded), the path already held is reused instead of looking up the file record.
        /// </summary>
        public void setSong(long file_id)
        {
            string song = loaded_file_path;
            if (file_id != loaded_file__id_recorder)
            {
                song = FolderConfig.getAbsolutePath(FileRecord.getFile(file_id).path);
            }
            //copy file to a temporary dir to access from java
            string currentFile = Path.Combine(FolderConfig.getTempFolder(), Path.GetFileName(song));
            //Copied again for each song, as files of the same name in other folders share the copy's name
            if (song != currentFile)
            {
                //In case we port this for IOS, the player sometimes need to get a copy of the file without the file being locked.
                File.Copy(song, currentFile, true);
            }
            setFilePath(currentFile);

            // Switches the first quick-menu slot to the music player and marks the browser to
            // refresh, but only when auto-show is on and the slot shows something else.
            // setFilePath has just stored the marker id in loaded_file_id, so the last condition
            // sees a positive value here.
            if (Settings.getInt(Settings.musicplay_autoshow_quickmenu_int, 1) == 1 && Settings.getString(Settings.menu_quick_selection1_string, "") != "MUSICPLAYER" && loaded_file_id > 0)
            {
                Settings.setString(Settings.menu_quick_selection1_string, "MUSICPLAYER");
                BrowserWindow.Instance().refreshOnNextShow = true;
            }
            // Written last, so the real id replaces the marker that setFilePath stored.
            loaded_file_id = file_id;
        }

        /// <summary>
        /// With MIDI loaded, only the MIDI player is stopped, disposed and cleared, and
        /// loaded_file_id is kept. Otherwise the MediaPlayer is reset and the id becomes 0.
        /// loaded_file_path is kept in both cases, so hasFileLoaded stays true.
        /// </summary>
        public void unloadSong()
        {
            if (midiPlayer != null)
            {
                midiPlayer.Stop();
                midiPlayer.Dispose();
                midiPlayer = null;
            }
            else
            {
                loaded_file_id = 0;
                _androidPlayer.Reset();
            }
        }

        public void setFilePath(string song)
        {
            // The extension match ignores case, so .MID also takes the MIDI branch.
            if (song.ToLower().EndsWith(".mid"))
            {
                if (midiPlayer != null)
                {
                    midiPlayer.Dispose();
                }
                MidiMusic music = MidiMusic.Read(File.OpenRead(song));
                // A player without an explicit output is made right away so the controls work at
                // once. The task below may replace it with one bound to the configured MIDI
                // output.
                midiPlayer = new MidiPlayer(music);

                // Sets the marker id, so stop() reloads loaded_file_path through setSong. setSong
                // overwrites it with the real id.
                loaded_file_id = loaded_file__id_recorder;
                loaded_file_path = song;
                MidiPlayer first = midiPlayer;
                // Runs on the thread pool. If opening the output throws, the error is only logged
                // and the first player stays in use.
                Task tsk = new Task(async () => {
                    try
                    {
                        var access = MidiAccessManager.Default;
                        var output = global::COMMON.MEDIA.MIDIFunctions.getOutput();
                        MidiPlayer player;

                        if (output != null)
                        {
                            var portId = output.Id;
                            var outme = await access.OpenOutputAsync(portId);
                            player = new MidiPlayer(music, outme);
                        }
                        else
                        {
                            player = new MidiPlayer(music);
                        }
                        // When playback reaches the end, seeks whichever player midiPlayer then
                        // holds back to 0.
                        player.PlaybackCompletedToEnd += () => { midiPlayer.SeekAsync(0); };
                        // The first player is replaced only while it is still the loaded one; a
                        // song loaded meanwhile keeps its own player.
                        if (System.Threading.Interlocked.CompareExchange(ref midiPlayer, player, first) == first)
                            first.Dispose();
                        else
                            player.Dispose();
                    }
                    catch (Exception e)
                    {
                        DebugPrinter.printToConsole("MIDI output:" + e.Message);
                    }
                });
                tsk.Start();
            }
            else
            {
                // Also disposes a MIDI player left from an earlier .mid, so the MediaPlayer
                // backend is used from here on.
                unloadSong();
                loaded_file_id = loaded_file__id_recorder;
                loaded_file_path = song;
                _androidPlayer.Reset();
                GC.Collect();
                _androidPlayer.SetDataSource(song);
                // Prepare blocks until the file is ready, so position and duration are available
                // as soon as this returns.
                _androidPlayer.Prepare();
            }
        }

        public long getSong()
        {
            return loaded_file_id;
        }

        public bool hasFileLoaded()
        {
            return loaded_file_path.Length > 0;
        }

        public void setPosition(int ms)
        {
            if (midiPlayer != null)
            {
                midiPlayer.Seek(ms);
            }
            else
            {
                //1000 ms, let us make it even seconds
                _androidPlayer.SeekTo((ms / 1000) * 1000);
            }
        }

        public int getPosition()
        {
            if (midiPlayer != null)
            {
                return (int)midiPlayer.PositionInTime.TotalMilliseconds;
            }
            else if (loaded_file_id != 0)
            {
                return _androidPlayer.CurrentPosition;
            }
            else
            {
                //Could not determine the position
                return 0;
            }
        }

        public int getDuration()
        {
            if (midiPlayer != null)
            {
                return midiPlayer.GetTotalPlayTimeMilliseconds();
            }
            else if (loaded_file_id != 0)
            {
                return _androidPlayer.Duration;
            }
            else
            {
                //Could not determine the duration
                return 0;
            }
        }

        /// <summary>
        /// Returns "Playing", "Stopped", "Paused" or "Unknown state", and SoundRecorder.GetState
        /// compares against these literals. When loaded_file_path is empty, the result is "Unknown
        /// state".
        /// </summary>
        public string getState()
        {
            string unknownstate = "Unknown state";
            string playing = "Playing";
            string stopped = "Stopped";
            string paused = "Paused";
            string state = unknownstate;
            if (!hasFileLoaded())
            {
                return unknownstate;
            }

            if (midiPlayer != null)
            {
                switch (midiPlayer.State)
                {
                    case PlayerState.Playing:
                        state = playing;
                        break;
                    case PlayerState.Stopped:
                        state = stopped;
                        break;
                    case PlayerState.Paused:
                        state = paused;
                        break;
                    default:
                        state = unknownstate;
                        break;
                }
                return state;
            }
            else
            {
                if (_androidPlayer.IsPlaying)
                    return playing;
                else if (!_androidPlayer.IsPlaying && !this.paused)
                    return stopped;
                else if (!_androidPlayer.IsPlaying || this.paused)
                    return paused;
            }

            return unknownstate;
        }
    }

    /// <summary>
    /// One-shot seek listener: when a seek finishes, it removes itself from the player and starts
    /// playback.
    /// </summary>
    class SeekFinished : Java.Lang.Object, MediaPlayer.IOnSeekCompleteListener
    {
        public void OnSeekComplete(MediaPlayer mp)
        {
            mp.SetOnSeekCompleteListener(null);
            mp.Start();
        }
    }
}
