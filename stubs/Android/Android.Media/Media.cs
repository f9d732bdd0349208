// Stand-in for Android.Media (part of Mono.Android): MediaPlayer plays to the Speaker stand-in for the
// length read from the file (WAV, OGG Vorbis, MP3); AudioRecord reads the WAV file MUSICREADER_MICROPHONE names.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Android.Runtime;

namespace Android.Media
{
    /// <summary>The speaker of this machine: keeps every sound started on it, in order.</summary>
    public static class Speaker
    {
        static readonly List<PlayedSound> played = new List<PlayedSound>();

        public static PlayedSound[] Played()
        {
            lock (played)
                return played.ToArray();
        }

        internal static void Play(string source, int durationMs)
        {
            lock (played)
                played.Add(new PlayedSound(source, durationMs, DateTime.UtcNow));
        }
    }

    public record PlayedSound(string Source, int DurationMs, DateTime At);

    [Register("android/media/MediaPlayer", DoNotGenerateAcw = true)]
    public class MediaPlayer : Java.Lang.Object
    {
        IOnSeekCompleteListener seekListener;
        readonly Stopwatch clock = new Stopwatch();
        string source;
        int duration;
        int startPosition;

        public bool Looping { get; set; }

        public bool IsPlaying => clock.IsRunning && (Looping || position() < duration);

        public int CurrentPosition => duration == 0 ? 0 : Looping ? position() % duration : Math.Min(position(), duration);

        public int Duration => duration;

        int position() => startPosition + (int)clock.ElapsedMilliseconds;

        public void SetDataSource(string path) => open(path, 0, new FileInfo(path).Length);

        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length) => open(fd.path, offset, length);

        void open(string path, long offset, long length)
        {
            source = path;
            using (var f = File.OpenRead(path))
                duration = AudioFiles.durationMs(f, offset, length);
        }

        public void Prepare()
        {
        }

        /// <summary>
        /// Nothing happens here and no prepared callback exists, and Start works without any
        /// Prepare, where Android requires one first.
        /// </summary>
        public void PrepareAsync()
        {
        }

        public void Start()
        {
            if (source == null || IsPlaying)
                return;
            int from = CurrentPosition >= duration ? 0 : CurrentPosition;
            startPosition = from;
            clock.Restart();
            Speaker.Play(source, duration - from);
        }

        public void Pause()
        {
            startPosition = CurrentPosition;
            clock.Reset();
        }

        public void Stop()
        {
            // After Stop, Start plays again from the beginning, where Android requires Prepare
            // first.
            startPosition = 0;
            clock.Reset();
        }

        public void Reset()
        {
            Stop();
            source = null;
            duration = 0;
            Looping = false;
        }

        public void SeekTo(int msec)
        {
            startPosition = Math.Clamp(msec, 0, duration);
            if (clock.IsRunning)
                clock.Restart();
            // The listener runs at once on the calling thread, before SeekTo returns, where
            // Android reports seek completion later, through the player's looper.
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
        readonly Stopwatch clock = new Stopwatch();
        short[] samples;
        long delivered;
        volatile bool recording;

        public AudioRecord(AudioSource audioSource, int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat, int bufferSizeInBytes)
        {
            // The source, channel layout, encoding and buffer size are ignored, so samples are
            // always 16-bit mono at this rate.
            sampleRate = sampleRateInHz;
        }

        /// <summary>
        /// This is a tenth of a second of 16-bit mono whatever the channels and format, so 44100 Hz
        /// gives 4410 * 2 = 8820 bytes; Android's size depends on the device and can be an error
        /// code.
        /// </summary>
        public static int GetMinBufferSize(int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat) => sampleRateInHz / 10 * 2;

        /// <summary>
        /// Loads the microphone: the WAV file MUSICREADER_MICROPHONE names (looped); silence when unset or when the app
        /// does not hold the RECORD_AUDIO permission.
        /// </summary>
        public void StartRecording()
        {
            string path = Environment.GetEnvironmentVariable("MUSICREADER_MICROPHONE");
            bool allowed = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(null, Android.Manifest.Permission.RecordAudio) == Android.Content.PM.Permission.Granted;
            samples = string.IsNullOrEmpty(path) || !allowed ? new short[0] : AudioFiles.readMono16(path, sampleRate);
            delivered = 0;
            clock.Restart();
            recording = true;
        }

        public void Stop() => recording = false;

        /// <summary>Gives 16-bit mono samples as fast as the microphone would; nothing when not recording.</summary>
        public int Read(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            if (!recording)
                return 0;
            int count = sizeInBytes / 2;
            long due = (delivered + count) * 1000 / sampleRate - clock.ElapsedMilliseconds;
            if (due > 0)
                System.Threading.Thread.Sleep((int)due);
            for (int i = 0; i < count; i++)
            {
                short s = samples.Length == 0 ? (short)0 : samples[(delivered + i) % samples.Length];
                audioData[offsetInBytes + 2 * i] = (byte)s;
                audioData[offsetInBytes + 2 * i + 1] = (byte)(s >> 8);
            }
            delivered += count;
            return count * 2;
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

    /// <summary>Reads what the device's codecs would: WAV (PCM), OGG Vorbis and MP3 (constant bit rate) lengths, WAV samples.</summary>
    static class AudioFiles
    {
        internal static int durationMs(Stream f, long offset, long length)
        {
            var r = new BinaryReader(f);
            f.Position = offset;
            string magic = ascii(r.ReadBytes(4));
            f.Position = offset;
            if (magic == "RIFF")
            {
                wav(r, offset, out int channels, out int rate, out int bits, out long _, out long dataLength);
                return (int)(dataLength * 1000 / ((long)rate * channels * bits / 8));
            }
            if (magic == "OggS")
                return ogg(r, offset, length);
            // Anything that is neither RIFF nor OggS is read as MP3, so a file no reader knows
            // gets a duration of 0 rather than failing to prepare as on Android.
            return mp3(r, offset, length);
        }

        static string ascii(byte[] b) => System.Text.Encoding.ASCII.GetString(b);

        static void wav(BinaryReader r, long offset, out int channels, out int rate, out int bits, out long dataStart, out long dataLength)
        {
            channels = rate = bits = 0;
            r.BaseStream.Position = offset + 12;
            while (true)
            {
                string id = ascii(r.ReadBytes(4));
                long size = r.ReadUInt32();
                long body = r.BaseStream.Position;
                if (id == "fmt ")
                {
                    r.ReadInt16();
                    channels = r.ReadInt16();
                    rate = r.ReadInt32();
                    r.ReadBytes(6);
                    bits = r.ReadInt16();
                }
                else if (id == "data")
                {
                    dataStart = body;
                    dataLength = Math.Min(size, r.BaseStream.Length - body);
                    return;
                }
                r.BaseStream.Position = body + size + (size & 1);
            }
        }

        /// <summary>Sample rate from the identification header, sample count from the last page's granule position.</summary>
        static int ogg(BinaryReader r, long offset, long length)
        {
            byte[] head = r.ReadBytes(64);
            int id = ascii(head).IndexOf("\u0001vorbis", StringComparison.Ordinal);
            if (id < 0)
                return 0;
            int rate = BitConverter.ToInt32(head, id + 12);
            long tail = Math.Max(offset, offset + length - 65536);
            r.BaseStream.Position = tail;
            byte[] end = r.ReadBytes((int)(offset + length - tail));
            int last = ascii(end).LastIndexOf("OggS", StringComparison.Ordinal);
            return last < 0 ? 0 : (int)(BitConverter.ToInt64(end, last + 6) * 1000 / rate);
        }

        static readonly int[] mpeg1Layer3 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        static readonly int[] mpeg2Layer3 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };

        static int mp3(BinaryReader r, long offset, long length)
        {
            byte[] b = r.ReadBytes(10);
            long start = offset;
            if (b.Length == 10 && ascii(b[..3]) == "ID3")
                start += 10 + (b[6] << 21 | b[7] << 14 | b[8] << 7 | b[9]);
            r.BaseStream.Position = start;
            b = r.ReadBytes(4);
            if (b.Length < 4 || b[0] != 0xFF || (b[1] & 0xE6) != 0xE2)
                return 0;
            int index = b[2] >> 4;
            int kbps = index == 15 ? 0 : ((b[1] & 0x18) == 0x18 ? mpeg1Layer3 : mpeg2Layer3)[index];
            return kbps == 0 ? 0 : (int)((offset + length - start) * 8 / kbps);
        }

        /// <summary>The first channel of a 16-bit PCM WAV file, at the given sample rate (nearest sample).</summary>
        internal static short[] readMono16(string path, int sampleRate)
        {
            using (var r = new BinaryReader(File.OpenRead(path)))
            {
                wav(r, 0, out int channels, out int rate, out int bits, out long dataStart, out long dataLength);
                if (bits != 16)
                    throw new IOException(path + ": the microphone WAV must be 16-bit PCM");
                r.BaseStream.Position = dataStart;
                byte[] data = r.ReadBytes((int)dataLength);
                long frames = dataLength / (2 * channels);
                var result = new short[frames * sampleRate / rate];
                for (long i = 0; i < result.Length; i++)
                    result[i] = BitConverter.ToInt16(data, (int)(i * rate / sampleRate * 2 * channels));
                return result;
            }
        }
    }
}
