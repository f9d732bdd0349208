// Stand-in for Android.Media (part of Mono.Android): a player that keeps its state and a recorder that
// delivers silence at its sample rate; sound comes with the media issue.
using System;
using Android.Runtime;

namespace Android.Media
{
    [Register("android/media/MediaPlayer", DoNotGenerateAcw = true)]
    public class MediaPlayer : Java.Lang.Object
    {
        IOnSeekCompleteListener seekListener;

        public bool IsPlaying { get; private set; }

        public int CurrentPosition { get; private set; }

        public int Duration => 0;

        public void SetDataSource(string path)
        {
        }

        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length)
        {
        }

        public void Prepare()
        {
        }

        public void PrepareAsync()
        {
        }

        public void Start() => IsPlaying = true;

        public void Pause() => IsPlaying = false;

        public void Stop() => IsPlaying = false;

        public void Reset()
        {
            IsPlaying = false;
            CurrentPosition = 0;
        }

        public void SeekTo(int msec)
        {
            CurrentPosition = msec;
            seekListener?.OnSeekComplete(this);
        }

        public void SetOnSeekCompleteListener(IOnSeekCompleteListener listener) => seekListener = listener;

        [Register("android/media/MediaPlayer$OnSeekCompleteListener", DoNotGenerateAcw = true)]
        public interface IOnSeekCompleteListener : IJavaObject
        {
            void OnSeekComplete(MediaPlayer mp);
        }
    }

    [Register("android/media/AudioRecord", DoNotGenerateAcw = true)]
    public class AudioRecord : Java.Lang.Object
    {
        readonly int sampleRate;

        public AudioRecord(AudioSource audioSource, int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat, int bufferSizeInBytes)
        {
            sampleRate = sampleRateInHz;
        }

        public static int GetMinBufferSize(int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat) => sampleRateInHz / 10 * 2;

        public void StartRecording()
        {
        }

        public void Stop()
        {
        }

        /// <summary>Waits as long as the samples last and gives 16-bit mono silence.</summary>
        public int Read(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            System.Threading.Thread.Sleep(sizeInBytes * 1000 / (2 * sampleRate));
            Array.Clear(audioData, offsetInBytes, sizeInBytes);
            return sizeInBytes;
        }
    }

    public enum AudioSource
    {
        Mic = 1,
    }

    public enum ChannelIn
    {
        Mono = 16,
    }

    public enum Encoding
    {
        Pcm16bit = 2,
    }
}
