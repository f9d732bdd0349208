// Stand-in for Plugin.SimpleAudioPlayer: the shared player (plays to no speaker yet).
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        bool Loop { get; set; }
        bool Load(Stream audioStream);
        void Play();
        void Stop();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer Current { get; } = new SilentPlayer();

        private class SilentPlayer : ISimpleAudioPlayer
        {
            public bool Loop { get; set; }

            public bool Load(Stream audioStream)
            {
                return audioStream != null;
            }

            public void Play()
            {
            }

            public void Stop()
            {
            }
        }
    }
}
