// Stand-in for Commons.Music.Midi (managed-midi): a MIDI song read by NAudio.Midi and a player that sends
// its channel messages to the output at their times (no output: they go nowhere, as with the library's empty access).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NAudio.Midi;

namespace Commons.Music.Midi
{
    public enum PlayerState { Stopped, Playing, Paused }

    /// <summary>
    /// This MidiMusic holds only one merged list of channel messages with their times in
    /// milliseconds. Sysex and meta events are read and then dropped, and a tempo change only sets
    /// the times. Managed-midi's MidiMusic keeps the file's tracks with all of their events.
    /// </summary>
    public class MidiMusic
    {
        internal readonly List<(double ms, byte[] data)> messages = new List<(double, byte[])>();
        internal double totalMs;

        /// <summary>Merges the tracks and turns ticks into milliseconds through the tempo changes.</summary>
        public static MidiMusic Read(Stream stream)
        {
            var file = new MidiFile(stream, false);
            var music = new MidiMusic();
            double ms = 0, tempo = 500000;
            long tick = 0;
            foreach (MidiEvent e in file.Events.SelectMany(t => t).OrderBy(e => e.AbsoluteTime))
            {
                ms += (e.AbsoluteTime - tick) * tempo / 1000.0 / file.DeltaTicksPerQuarterNote;
                tick = e.AbsoluteTime;
                if (e is TempoEvent t)
                    tempo = t.MicrosecondsPerQuarterNote;
                else if (e.CommandCode < MidiCommandCode.Sysex)
                {
                    int m = e.GetAsShortMessage();
                    int length = e.CommandCode == MidiCommandCode.PatchChange || e.CommandCode == MidiCommandCode.ChannelAfterTouch ? 2 : 3;
                    music.messages.Add((ms, new[] { (byte)m, (byte)(m >> 8), (byte)(m >> 16) }[..length]));
                }
            }
            music.totalMs = ms;
            return music;
        }
    }

    public class MidiPlayer : IDisposable
    {
        readonly MidiMusic music;
        readonly IMidiOutput output;
        readonly Stopwatch clock = new Stopwatch();
        readonly object gate = new object();
        double startMs;
        int next;
        int run;

        public MidiPlayer(MidiMusic music, IMidiOutput output = null)
        {
            this.music = music;
            this.output = output;
        }

        public event Action PlaybackCompletedToEnd;

        public PlayerState State { get; private set; } = PlayerState.Stopped;

        public TimeSpan PositionInTime => TimeSpan.FromMilliseconds(Math.Min(position(), music.totalMs));

        double position() => startMs + clock.Elapsed.TotalMilliseconds;

        public int GetTotalPlayTimeMilliseconds()
        {
            return (int)music.totalMs;
        }

        public void PlayAsync()
        {
            lock (gate)
            {
                if (State == PlayerState.Playing)
                    return;
                State = PlayerState.Playing;
                clock.Restart();
                int mine = ++run;
                new Thread(() => play(mine)) { IsBackground = true }.Start();
            }
        }

        void play(int mine)
        {
            while (true)
            {
                int wait;
                lock (gate)
                {
                    if (run != mine || State != PlayerState.Playing)
                        return;
                    double now = position();
                    for (; next < music.messages.Count && music.messages[next].ms <= now; next++)
                        output?.Send(music.messages[next].data, 0, music.messages[next].data.Length, 0);
                    if (now >= music.totalMs)
                    {
                        State = PlayerState.Stopped;
                        startMs = music.totalMs;
                        clock.Reset();
                        break;
                    }
                    wait = (int)Math.Clamp((next < music.messages.Count ? music.messages[next].ms : music.totalMs) - now, 1, 20);
                }
                Thread.Sleep(wait);
            }
            PlaybackCompletedToEnd?.Invoke();
        }

        public void Pause()
        {
            lock (gate)
            {
                if (State != PlayerState.Playing)
                    return;
                startMs = position();
                clock.Reset();
                State = PlayerState.Paused;
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                State = PlayerState.Stopped;
                clock.Reset();
                startMs = 0;
                next = 0;
            }
        }

        public void Seek(int milliseconds)
        {
            lock (gate)
            {
                startMs = Math.Clamp(milliseconds, 0, music.totalMs);
                next = music.messages.FindIndex(m => m.ms >= startMs);
                if (next < 0)
                    next = music.messages.Count;
                if (clock.IsRunning)
                    clock.Restart();
            }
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
