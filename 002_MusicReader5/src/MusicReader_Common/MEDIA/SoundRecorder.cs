/*
 * Records microphone audio through AudioRecorderService and turns each take into an OGG file in
 * the temp folder. The music player can play that file, and Save can copy it into the documents'
 * Recording folder. Record unloads the music player and starts recording; Stop ends the take,
 * starts the WAV-to-OGG conversion through getRecordingFile, waits for it and loads the OGG into
 * MusicPlayer. The converted path is cached in saved_file until the next Record. Stop and Save
 * await convert_tsk before using the OGG. GetState combines the recorder's state with
 * MusicPlayer's state strings.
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
using MusicReader5;
using MusicReader_Common.COMMON.UTILS;
using Plugin.AudioRecorder;
using Android.Runtime;
using AndroidX.Core.Content;
using AndroidX.Core.App;

namespace MusicReader_Common.MEDIA
{
    class SoundRecorder
    {
        static SoundRecorder sharedInstance;
        private AudioRecorderService recorder;
        private string currentState = "Awaiting action";
        private bool hasNewRecording = true;
        int sample_rate = 44100;
        private long recordingStartMs;
        private long recordingLengthMs;
        private string recordingTempFile;
        private bool savingRecording;
        private string saved_file;
        /// <summary>
        /// Each missing permission is requested separately with request code 1. The requests are
        /// not awaited, so the recorder is built whether or not they are granted.
        /// </summary>
        public SoundRecorder()
        {
            if (ContextCompat.CheckSelfPermission(MRActivity.instance, global::Android.Manifest.Permission.RecordAudio) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(MRActivity.instance, new String[] { global::Android.Manifest.Permission.RecordAudio }, 1);
            }
            if (ContextCompat.CheckSelfPermission(MRActivity.instance, global::Android.Manifest.Permission.ModifyAudioSettings) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(MRActivity.instance, new String[] { global::Android.Manifest.Permission.ModifyAudioSettings }, 1);
            }
            if (ContextCompat.CheckSelfPermission(MRActivity.instance, global::Android.Manifest.Permission.WriteExternalStorage) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(MRActivity.instance, new String[] { global::Android.Manifest.Permission.WriteExternalStorage }, 1);
            }
            if (ContextCompat.CheckSelfPermission(MRActivity.instance, global::Android.Manifest.Permission.ReadExternalStorage) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(MRActivity.instance, new String[] { global::Android.Manifest.Permission.ReadExternalStorage }, 1);
            }
            // The 44100 Hz rate is also passed to the OGG conversion. Stopping on silence and on
            // timeout is off, so only Stop ends a take.
            recorder = new AudioRecorderService()
            {
                StopRecordingOnSilence = false,
                PreferredSampleRate = sample_rate,
            };
            recorder.StopRecordingOnSilence = false;
            recorder.StopRecordingAfterTimeout = false;
        }

        public static SoundRecorder getInstance()
        {
            if (sharedInstance == null)
                sharedInstance = new SoundRecorder();
            return sharedInstance;
        }

        /// <summary>
        /// Does nothing while a take is running. The music player is unloaded first so no loaded
        /// song overlaps the new take. saved_file is cleared so the next getRecordingFile converts
        /// this take instead of returning the last one.
        /// </summary>
        public async Task Record()
        {
            try
            {
                if (!recorder.IsRecording)
                {
                    MusicPlayer.getInstance().unloadSong();
                    saved_file = null;
                    if (Settings.getInt(Settings.musicrecorder_autoshow_quickmenu_int, 1) == 1 && Settings.getString(Settings.menu_quick_selection1_string, "") != "SOUNDRECORDER")
                    {
                        Settings.setString(Settings.menu_quick_selection1_string, "SOUNDRECORDER");
                    }
                    await recorder.StartRecording();
                    hasNewRecording = true;
                    // Taken after StartRecording completes. A non-zero value marks a take in
                    // progress for getDuration.
                    recordingStartMs = DatabaseAccess.currentTimeMillis();
                }
            }
            catch (Exception ex)
            {
                DebugPrinter.printToConsole(ex.ToString());
            }
        }
        public async Task Stop()
        {
            try
            {
                if (recorder.IsRecording)
                {
                    // Lets GetState report "Stopped" while the take is being stopped and
                    // converted, before MusicPlayer has it loaded.
                    savingRecording = true;
                    await recorder.StopRecording();
                    string recording = getRecordingFile();
                    // Length in ms, measured from the start time. recordingStartMs then goes back
                    // to 0, so getDuration returns this stored length.
                    recordingLengthMs = DatabaseAccess.currentTimeMillis() - recordingStartMs;
                    recordingStartMs = 0;
                    // The take is played from the converted OGG path, once the conversion has
                    // written it.
                    if (convert_tsk != null)
                    {
                        await convert_tsk;
                    }
                    MusicPlayer.getInstance().setFilePath(recording);
                    savingRecording = false;
                }
            }
            catch (Exception ex)
            {
                DebugPrinter.printToConsole(ex.ToString());
            }

        }

        /// <summary>
        /// While recording, returns the elapsed ms so far; for example, a start at 10000 and a
        /// current time of 13500 gives 3500. Otherwise returns the last take's length.
        /// </summary>
        public int getDuration()
        {
            if (recordingStartMs > 0)
                return (int)(DatabaseAccess.currentTimeMillis() - recordingStartMs);
            else
                return (int)recordingLengthMs;
        }


        /// <summary>
        /// Copies src to dst in 1024-byte blocks until Read returns no more bytes. Both streams are
        /// closed through finally, even when a read or write throws.
        /// </summary>
        public void CopyFile(Java.IO.File src, Java.IO.File dst)
        {
            Java.IO.InputStream input = new Java.IO.FileInputStream(src);
            try
            {
                Java.IO.OutputStream output = new Java.IO.FileOutputStream(dst);
                try
                {
                    // Transfer bytes from in to out
                    byte[] buf = new byte[1024];
                    int len;
                    while ((len = input.Read(buf)) > 0)
                    {
                        output.Write(buf, 0, len);
                    }
                }
                finally
                {
                    output.Close();
                }
            }
            finally
            {
                input.Close();
            }
        }

        /// <summary>
        /// Copies the current take's OGG under the given name into Recording, blocking on
        /// convert_tsk first. Characters not allowed in file names are dropped, so "A/B" gives
        /// "AB.ogg"; if that exists, "AB - 1.ogg", "AB - 2.ogg" and so on are tried. The file
        /// record is created on the main thread with the relative path.
        /// </summary>
        public void Save(string name)
        {
            string currentRec = getRecordingFile();

            if (convert_tsk != null)
            {
                convert_tsk.Wait();
            }

            string file_extension = "ogg";
            string target_path_relative = Path.Combine("Recording", string.Concat(name.Split(Path.GetInvalidFileNameChars())) + "." + file_extension);
            string target_path = Path.Combine(FolderConfig.getRootDocumentFolder(), target_path_relative);
            int i = 0;
            while (File.Exists(target_path))
            {
                i += 1;
                target_path_relative = Path.Combine("Recording", string.Concat(name.Split(Path.GetInvalidFileNameChars())) + " - " + i + "." + file_extension);
                target_path = Path.Combine(FolderConfig.getRootDocumentFolder(), target_path_relative);
            }

            string recFolder = FolderConfig.getRecordingFolder();
            File.Copy(currentRec, target_path);
            MainThreadScheduler.schedule(() =>
            {
                new FileRecord(target_path_relative, file_extension);
            });
        }

        /// <summary>
        /// Order matters: a running take comes first, then the player's "Playing" or "Paused", then
        /// "Stopped" while saving or when MusicPlayer holds a positive song id. Anything else is
        /// "Initialized".
        /// </summary>
        public string GetState()
        {            
            if (recorder.IsRecording)
            {
                return "Recording";

            }
            else if (hasNewRecording)
            {
                string state = MusicPlayer.getInstance().getState();
                if (state == "Playing" || state == "Paused")
                {
                    return state;
                }
                else if (savingRecording || MusicPlayer.getInstance().getSong() > 0)
                {
                    return "Stopped";
                }
            }
            
            return "Initialized";
        }

        System.Threading.Tasks.Task convert_tsk = null;
        /// <summary>
        /// Returns the cached OGG path if this take has already been converted. Otherwise it copies
        /// the recorder's file to a WAV next to the OGG target (for example, id.ogg gets
        /// id-ogg.wav), starts the async conversion of the recorder's file to the OGG path and
        /// returns that path at once. The OGG file exists only after convert_tsk completes.
        /// </summary>
        public string getRecordingFile()
        {
            if (saved_file != null)
                return saved_file;

            string rec = recorder.FilePath;

            string temp_path = Path.Combine(FolderConfig.getTempFolder(), DatabaseAccess.generateUniqueID() + ".ogg");
            string temp_path_wav = Path.Combine(FolderConfig.getTempFolder(), Path.GetFileName(temp_path).Replace(".", "-") + ".wav");

            File.Copy(rec, temp_path_wav);

            convert_tsk = OggVorbisUtils.instance.convertWavToOGG_ASync(rec, temp_path, sample_rate, true);

            saved_file = temp_path;
            return saved_file;
        }
    }
}
