// Stand-in for Plugin.SimpleAudioPlayer: the shared player; like the library on Android it copies the
// stream to a file and plays it with MediaPlayer (the speaker stand-in).
using System;
using System.IO;
using Android.Media;

namespace Plugin.SimpleAudioPlayer
{
    /// <summary>
    /// Only Loop, Load, Play and Stop exist in this stub; the library's interface also has Pause,
    /// Seek, Volume, IsPlaying and PlaybackEnded.
    /// </summary>
    public interface ISimpleAudioPlayer
    {
        bool Loop { get; set; }
        bool Load(Stream audioStream);
        void Play();
        void Stop();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer Current { get; } = new SimpleAudioPlayerImplementation();

        private class SimpleAudioPlayerImplementation : ISimpleAudioPlayer
        {
            readonly MediaPlayer player = new MediaPlayer();
            readonly string file = Path.Combine(Path.GetTempPath(), "SimpleAudioPlayer-" + Guid.NewGuid().ToString("N"));

            public bool Loop { get; set; }

            public bool Load(Stream audioStream)
            {
                if (audioStream == null)
                    return false;
                player.Reset();
                using (var f = File.Create(file))
                    audioStream.CopyTo(f);
                player.SetDataSource(file);
                player.Prepare();
                return true;
            }

            public void Play()
            {
                player.Looping = Loop;
                player.Start();
            }

            public void Stop()
            {
                player.Pause();
                player.SeekTo(0);
            }
        }
    }
}
