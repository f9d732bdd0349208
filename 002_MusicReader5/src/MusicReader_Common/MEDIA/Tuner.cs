/*
 * Detects the pitch of microphone input and shows it on the browser page, and can also play a
 * looping reference tone. Start opens a mono 16-bit 44100 Hz AudioRecord and runs a thread that
 * reads buffers and passes them through processSamples into the PitchTracker. The tracker's
 * PitchDetected event reaches OnPitchDetected, which throttles updates and calls the page's
 * tuner_fire on the main thread, stopping the tuner when the page is not shown. StartBeep stops
 * listening, writes a WAV tone with GenerateTone and loops it with the simple audio player until
 * StopBeep. One instance is shared through instance().
 */
using System;
using System.IO;

using Android.Content;
using Android.Media;
using Java.Lang;
using MusicReader5_DB;
using MusicReader5;
using MusicReader_Common.COMMON.UTILS;
using Pitch;
using COMMON.UI;
using AndroidX.Core.Content;
using AndroidX.Core.App;

namespace MusicReader_Common.MEDIA
{
    internal class Tuner
    {
        readonly int m_bitssample = 16;
        readonly int m_sampleRate = 44100;
        readonly int m_channels = 1;

        readonly AudioSource audioSource = AudioSource.Mic;
        readonly ChannelIn channelConfig = ChannelIn.Mono;
        readonly Encoding audioFormat = Encoding.Pcm16bit;

        readonly PitchTracker m_pitchTracker;
        Thread recordingThread;

        /// <summary>
        /// Minimum AudioRecord buffer for these settings. Each Read fills the whole data array,
        /// which is reused for every read.
        /// </summary>
        readonly int bufferSizeInBytes;
        readonly byte[] data;
        static Tuner instance_;

        AudioRecord audioRecorder;
        /// <summary>
        /// volatile because the recording thread reads it while Start and Stop write it from other
        /// threads.
        /// </summary>
        volatile bool running;

        public static Tuner instance()
		{
            if (instance_ == null)
                instance_ = new Tuner();
            return instance_;
        }

        /// <summary>
        /// Each missing permission is requested separately with request code 1, and the requests
        /// are not awaited.
        /// </summary>
        Tuner()
        {
            if (ContextCompat.CheckSelfPermission(MRActivity.instance, global::Android.Manifest.Permission.RecordAudio) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(MRActivity.instance, new string[] { global::Android.Manifest.Permission.RecordAudio }, 1);
            }
            if (ContextCompat.CheckSelfPermission(MRActivity.instance, global::Android.Manifest.Permission.ModifyAudioSettings) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(MRActivity.instance, new string[] { global::Android.Manifest.Permission.ModifyAudioSettings }, 1);
            }
            if (ContextCompat.CheckSelfPermission(MRActivity.instance, global::Android.Manifest.Permission.WriteExternalStorage) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(MRActivity.instance, new string[] { global::Android.Manifest.Permission.WriteExternalStorage }, 1);
            }
            if (ContextCompat.CheckSelfPermission(MRActivity.instance, global::Android.Manifest.Permission.ReadExternalStorage) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(MRActivity.instance, new string[] { global::Android.Manifest.Permission.ReadExternalStorage }, 1);
            }

            bufferSizeInBytes = AudioRecord.GetMinBufferSize(m_sampleRate, channelConfig, audioFormat);
            data = new byte[bufferSizeInBytes];
          
            m_pitchTracker = new PitchTracker()
            {
                RecordPitchRecords = false,
                PitchRecordsPerSecond = 20
            };
            m_pitchTracker.PitchDetected += OnPitchDetected;
        }

        /// <summary>
        /// A second Start while running returns at once. The AudioRecord is created once and reused
        /// by later Starts. If creating or starting it throws, the error is logged and running goes
        /// back to false.
        /// </summary>
        public void Start()
        {
            if (running)
                return;
            running = true;
            try
            {
                if (audioRecorder == null)
                {                    
                    audioRecorder = new AudioRecord(audioSource, m_sampleRate, channelConfig, audioFormat, bufferSizeInBytes);
                }
                audioRecorder.StartRecording();
            }
            catch (System.Exception e)
            {
                DebugPrinter.printToConsole(e.Message);
                running = false;
                return;
            }
            // The loop checks running before each Read, so Stop lets the thread finish after its
            // current read. A thread of an earlier Start, still in its last read, ends there too.
            Thread thread = null;
            recordingThread = thread = new Thread(() => {

                // It runs in a different thread, so it can keep reading the mic, while processing the data read earlier.
                while (running && recordingThread == thread)
                {
                    // Here we read the mic input
                    audioRecorder.Read(data, 0, data.Length);
                    // If our processor have a limit on how much data it can process we need to split here, so it won't round of to many seconds and lag
                    processSamples(data);
                }
            });


            recordingThread.Start();
        }
        /// <summary>
        /// Stops the recorder and then clears running, so the thread ends after its current Read.
        /// The AudioRecord is kept for the next Start.
        /// </summary>
        public void Stop()
        {
            audioRecorder?.Stop();
            running = false;
        }
        public bool isRunning()
        {
            return running;
        }

        /// <summary>
        /// Converts 16-bit PCM bytes, read in the machine's byte order, to floats holding the raw
        /// sample values (-32768 to 32767, not scaled). With 2 bytes per sample and one channel, a
        /// 3584-byte buffer gives 1792 samples, where sample k comes from bytes 2k and 2k+1.
        /// </summary>
        public void processSamples(byte[] samples)
        {
            int sampleSizeInBytes = m_bitssample / 8;
            int sampleSizeInFloats = samples.Length / sampleSizeInBytes;
            float[] audioData = new float[sampleSizeInFloats / m_channels];

            for (int i = 0; i < sampleSizeInFloats; i += m_channels)
            {
                if (m_bitssample == 16)
                {
                    audioData[i / m_channels] = (float)System.BitConverter.ToInt16(samples, i * sampleSizeInBytes);
                }
                if (m_bitssample == 32)
                {
                    audioData[i / m_channels] = (float)System.BitConverter.ToInt32(samples, i * sampleSizeInBytes);
                }
            }

            if (audioData.Length == 0)
                return;

            m_pitchTracker.SampleRate = m_sampleRate;
            // The reference A is read from settings for every buffer, so a change takes effect on
            // the next one; it defaults to 440 Hz.
            m_pitchTracker.tune_a_hz = Settings.getInt(Settings.tuner_hz_setting_int, 440);
            m_pitchTracker.ProcessBuffer(audioData);
        }

        private T[] SubArray<T>(T[] data, int index, int length)
        {
            T[] result = new T[length];
            System.Array.Copy(data, index, result, 0, length);
            return result;
        }

        long lastPitchTime = 0;

        System.Threading.Tasks.Task lastUpdate = null;
        /// <summary>
        /// A pitch or MIDI note of zero is ignored. Updates go out at most once per 100 ms, and
        /// only after the previous doJavascript task has completed, so the page is not sent calls
        /// faster than it handles them.
        /// </summary>
        private void OnPitchDetected(PitchTracker sender, PitchTracker.PitchRecord pitchRecord)
        {
            if (pitchRecord.Pitch != 0 && pitchRecord.MidiNote != 0)
            {
                bool last_update_completed = lastUpdate == null || lastUpdate.IsCompleted;
                if (DatabaseAccess.currentTimeMillis() - lastPitchTime > 100 && last_update_completed)
                {
                    // Stamped before scheduling, so detections in the next 100 ms are dropped even
                    // if the scheduled update has not run yet.
                    lastPitchTime = DatabaseAccess.currentTimeMillis();
                    MainThreadScheduler.schedule(() =>
                    {
                        // Pitch.ToString() follows the current culture, which may use a comma as
                        // decimal separator, while the script call needs a dot.
                        var hz = (pitchRecord.Pitch.ToString() ?? "").Replace(",", ".");
                        string js = "tuner_fire(" + hz + ", " + pitchRecord.MidiNote + ", " + pitchRecord.MidiCents + ");";
                        bool visible = BrowserWindow.Instance().isVisibleOnTop();
                        // The page also counts as shown when the browser is not in the hidden
                        // display mode and the first quick-menu slot holds "11".
                        bool no_vis = !BrowserWindow.Instance().isMode(AbstractBrowserWindow.display_hidden) && Settings.getString(Settings.menu_quick_selection1_string, "") == "11";
                        if (visible || no_vis)
                        {
                            lastUpdate = BrowserWindow.Instance().doJavascript(js);
                        }
                        else
                        {
                            //Not visible, treat like hide. 
                            //we are not receiving hide events, so I just added this in case someone will trigger an event with the pitch browser disabled.
                            instance().Stop();
                        }
                    });
                }
            }
        }

        System.IO.FileStream tunerStream;
        /// <summary>
        /// Stops pitch detection first, then regenerates the tone file (for example, 440 Hz gives
        /// Metronome440.wav in the temp folder) as 5 seconds with 75 overtones, and loops it on the
        /// main thread. The opened stream is kept in tunerStream so StopBeep can close it.
        /// </summary>
        public void StartBeep(double frequency)
        {
            Stop();
            string filePath = Path.Combine(FolderConfig.getTempFolder(), "Metronome" + System.Math.Round(frequency, 2) + ".wav");
            
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            GenerateTone(frequency, filePath, 75, 5);
            MainThreadScheduler.schedule(() =>
            {
                var audio = Plugin.SimpleAudioPlayer.CrossSimpleAudioPlayer.Current;
                tunerStream = new FileStream(filePath, FileMode.Open);
                audio.Load(tunerStream);
                audio.Loop = true;
                audio.Play();
            });
        }
        public void StopBeep()
        {
            MainThreadScheduler.schedule(() =>
            {
                Plugin.SimpleAudioPlayer.CrossSimpleAudioPlayer.Current.Stop();
                if (tunerStream != null)
                {
                    tunerStream.Close();
                }
                tunerStream = null;
            });
        }

        /// <summary>
        /// Writes a mono 16-bit 44100 Hz PCM WAV. The 44-byte header is written with zero sizes and
        /// the samples follow; the RIFF and data sizes are then patched at offsets 4 and 40 using
        /// the final stream position.
        /// </summary>
        public void GenerateTone(double frequency, string filePath, int overtones = 0, double durationSeconds = 1.0)
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    // RIFF header
                    bw.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
                    bw.Write((int)0); // placeholder for file size
                    bw.Write(System.Text.Encoding.ASCII.GetBytes("WAVE"));

                    // fmt chunk
                    bw.Write(System.Text.Encoding.ASCII.GetBytes("fmt "));
                    bw.Write((int)16); // chunk size
                    bw.Write((short)1); // audio format (1 = PCM)
                    bw.Write((short)1); // number of channels
                    bw.Write((int)44100); // sample rate
                    bw.Write((int)44100 * 2); // byte rate
                    bw.Write((short)2); // block align
                    bw.Write((short)16); // bits per sample

                    // data chunk
                    bw.Write(System.Text.Encoding.ASCII.GetBytes("data"));
                    bw.Write((int)0); // placeholder for data size

                    // Rounds the length down to a whole number of periods so the loop joins
                    // without a jump: 440 Hz for 5 s gives floor(2200) × 44100 / 440 = 220500
                    // samples.
                    int N = (int)(System.Math.Floor(frequency * durationSeconds) * 44100 / frequency);

                    // calculate wave samples
                    double[] overtonePositions = new double[overtones + 1];
                    double[] overtoneStep = new double[overtones + 1];
                    for (int h = 0; h <= overtones; h++)
                    {
                        // Phase step per sample for overtone h, which sounds at (h+1) times the
                        // base frequency.
                        overtoneStep[h] = 2 * System.Math.PI * frequency * (h + 1) / 44100.0;
                    }

                    for (int n = 0; n < N; n++)
                    {
                        double sample = 0;
                        for (int h = 0; h <= overtones; h++)
                        {
                            // Overtone h has amplitude 1/(h+1) of full scale. The sum is
                            // accumulated in a double and clamped to the short's range.
                            sample += (short)(32767 * System.Math.Sin(overtonePositions[h]) / (h + 1));
                            overtonePositions[h] += overtoneStep[h];
                        }
                        bw.Write((short)System.Math.Clamp(sample, short.MinValue, short.MaxValue));
                    }

                    // Finish writing the WAV header
                    int fileSize = (int)fs.Position;
                    fs.Position = 4;
                    bw.Write(fileSize - 8);
                    fs.Position = 40;
                    bw.Write(fileSize - 44);
                }
            }
        }
    }
}
