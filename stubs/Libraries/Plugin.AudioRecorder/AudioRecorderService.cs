// Stand-in for Plugin.AudioRecorder: the recorder service (records nothing until a microphone stand-in exists).
using System.IO;
using System.Threading.Tasks;

namespace Plugin.AudioRecorder
{
    public class AudioRecorderService
    {
        public bool StopRecordingOnSilence { get; set; } = true;
        public bool StopRecordingAfterTimeout { get; set; } = true;
        public int? PreferredSampleRate { get; set; }
        public bool IsRecording { get; private set; }
        public string FilePath { get; set; }

        public Task StartRecording()
        {
            FilePath ??= Path.Combine(Path.GetTempPath(), "ARS_recording.wav");
            IsRecording = true;
            return Task.CompletedTask;
        }

        public Task StopRecording(bool continueProcessing = true)
        {
            IsRecording = false;
            return Task.CompletedTask;
        }
    }
}
