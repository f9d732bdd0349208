// Stand-in for Commons.Music.Midi (managed-midi): a MIDI song and its player (state only, no timing yet).
using System;
using System.IO;

namespace Commons.Music.Midi
{
    public enum PlayerState { Stopped, Playing, Paused }

    public class MidiMusic
    {
        public static MidiMusic Read(Stream stream)
        {
            return new MidiMusic();
        }
    }

    public class MidiPlayer : IDisposable
    {
        private int positionMs;

        public MidiPlayer(MidiMusic music, IMidiOutput output = null)
        {
        }

        public event Action PlaybackCompletedToEnd;

        public PlayerState State { get; private set; } = PlayerState.Stopped;

        public TimeSpan PositionInTime => TimeSpan.FromMilliseconds(positionMs);

        public int GetTotalPlayTimeMilliseconds()
        {
            return 0;
        }

        public void PlayAsync()
        {
            State = PlayerState.Playing;
        }

        public void Pause()
        {
            if (State == PlayerState.Playing)
                State = PlayerState.Paused;
        }

        public void Stop()
        {
            State = PlayerState.Stopped;
            positionMs = 0;
        }

        public void Seek(int milliseconds)
        {
            positionMs = milliseconds;
        }

        public void SeekAsync(int milliseconds)
        {
            Seek(milliseconds);
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
