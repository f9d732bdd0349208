// Stand-in for Plugin.AudioRecorder: the recorder service; like the library on Android it records from
// AudioRecord (the microphone stand-in) into a 16-bit mono WAV file.
using System.IO;
using System.Threading.Tasks;
using Android.Media;

namespace Plugin.AudioRecorder
{
    public class AudioRecorderService
    {
        Task recording;
        volatile bool stopping;

        /// <summary>
        /// Neither this property nor StopRecordingAfterTimeout is read in this stub, so recording
        /// runs until StopRecording; the library also stops on its own after silence or its
        /// timeout.
        /// </summary>
        public bool StopRecordingOnSilence { get; set; } = true;
        public bool StopRecordingAfterTimeout { get; set; } = true;
        public int? PreferredSampleRate { get; set; }
        public bool IsRecording { get; private set; }
        public string FilePath { get; set; }

        public Task StartRecording()
        {
            if (IsRecording)
                return Task.CompletedTask;
            FilePath ??= Path.Combine(Path.GetTempPath(), "ARS_recording.wav");
            int rate = PreferredSampleRate ?? 44100;
            var microphone = new AudioRecord(AudioSource.Mic, rate, ChannelIn.Mono, Encoding.Pcm16bit, AudioRecord.GetMinBufferSize(rate, ChannelIn.Mono, Encoding.Pcm16bit));
            microphone.StartRecording();
            stopping = false;
            IsRecording = true;
            string path = FilePath;
            recording = Task.Run(() => record(microphone, rate, path));
            return Task.CompletedTask;
        }

        void record(AudioRecord microphone, int rate, string path)
        {
            byte[] buffer = new byte[rate / 50 * 2];
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(new byte[44]);
                while (!stopping)
                    w.Write(buffer, 0, microphone.Read(buffer, 0, buffer.Length));
                microphone.Stop();
                int dataLength = (int)w.BaseStream.Length - 44;
                w.Seek(0, SeekOrigin.Begin);
                w.Write("RIFF"u8);
                w.Write(36 + dataLength);
                w.Write("WAVEfmt "u8);
                w.Write(16);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(rate);
                w.Write(rate * 2);
                w.Write((short)2);
                w.Write((short)16);
                w.Write("data"u8);
                w.Write(dataLength);
            }
        }

        public async Task StopRecording(bool continueProcessing = true)
        {
            stopping = true;
            if (recording != null)
                await recording;
            recording = null;
            IsRecording = false;
        }
    }
}
