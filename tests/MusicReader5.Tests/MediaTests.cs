// Tests of the media jobs over the device stand-ins: the tuner's notes to its page, a recording from the microphone WAV
// saved as OGG and played, the music player's songs, a MIDI shortcut from the virtual input, the metronome's beats.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.Media;
using COMMON.MEDIA;
using Commons.Music.Midi;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using MusicReader_Common.MEDIA;
using NVorbis;
using Pitch;
using Xunit;

namespace MusicReader5.Tests
{
    public class MediaTests
    {
        static Type appType(string name) => typeof(MusicPlayer).Assembly.GetType(name, true);

        static object call(object target, string method, params object[] args) => (target as Type ?? target.GetType()).GetMethod(method).Invoke(target is Type ? null : target, args);

        /// <summary>The main thread's pending actions (MainThreadScheduler's queue).</summary>
        static List<Action> queue() => (List<Action>)typeof(MainThreadScheduler).GetField("pendingActions", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        static void waitFor(Func<bool> condition, int seconds = 30) => TestHome.waitUntil(condition, seconds, "timed out");

        /// <summary>Answers the permission dialog for what the app asked so far, once the main thread has shown it (none may be shown).</summary>
        static void answerPermission(string answer)
        {
            var shown = new ManualResetEventSlim();
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(shown.Set);
            Assert.True(shown.Wait(10000), "the main thread runs");
            Host.Program.Execute(answer);
        }

        static short[] tone(double hz, double seconds) =>
            Enumerable.Range(0, (int)(44100 * seconds)).Select(i => (short)(12000 * Math.Sin(2 * Math.PI * hz * i / 44100))).ToArray();

        static void writeWav(string path, short[] samples)
        {
            using var w = new BinaryWriter(File.Create(path));
            w.Write("RIFF"u8);
            w.Write(36 + samples.Length * 2);
            w.Write("WAVEfmt "u8);
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(44100);
            w.Write(88200);
            w.Write((short)2);
            w.Write((short)16);
            w.Write("data"u8);
            w.Write(samples.Length * 2);
            foreach (short s in samples)
                w.Write(s);
        }

        /// <summary>Feeds 16-bit sample values to a tracker as Tuner does (buffers of 4410 samples) and gives the last record.</summary>
        static PitchTracker.PitchRecord track(float[] samples, int tuneA)
        {
            var tracker = new PitchTracker { RecordPitchRecords = false, PitchRecordsPerSecond = 20, SampleRate = 44100, tune_a_hz = tuneA };
            var records = new List<PitchTracker.PitchRecord>();
            tracker.PitchDetected += (sender, r) => records.Add(r);
            foreach (float[] buffer in samples.Chunk(4410))
                tracker.ProcessBuffer(buffer);
            Assert.Equal(samples.Length / 2205, records.Count);
            return records.Last();
        }

        static string player(string function) => BridgeTests.bridge("MUSICPLAYER?function=" + function);

        /// <summary>A file of the library in its Music folder, as the pages add one.</summary>
        static long song(string name, Action<string> write)
        {
            Directory.CreateDirectory(FolderConfig.getAbsolutePath("Music"));
            write(FolderConfig.getAbsolutePath("Music/" + name));
            var file = new FileRecord { path = "Music/" + name, filename = name, file_type = name.Substring(name.Length - 3), lastupdate = DateTime.UtcNow, hash_md5 = "" };
            lock (MusicReader5_DB.DatabaseActionScheduler.sqlLock())
                DatabaseAccess.database.Insert(file);
            return file.id;
        }

        /// <summary>Records a take of the given length, saves it under the name and gives its samples.</summary>
        static float[] take(object recorder, int ms, string name)
        {
            ((Task)call(recorder, "Record")).Wait();
            Assert.Equal("Recording", call(recorder, "GetState"));
            Thread.Sleep(ms);
            ((Task)call(recorder, "Stop")).Wait();
            Assert.Equal("Stopped", call(recorder, "GetState"));
            call(recorder, "Save", name);
            MainThreadScheduler.runAction();
            waitFor(() => FileRecord.getFile("Recording/" + name + ".ogg") != null);
            Assert.Equal("ogg", FileRecord.getFile("Recording/" + name + ".ogg").file_type);
            using var ogg = new VorbisReader(Path.Combine(FolderConfig.getRootDocumentFolder(), "Recording", name + ".ogg"));
            var samples = new float[ogg.SampleRate * ogg.Channels];
            return samples.Take(ogg.ReadSamples(samples, 0, samples.Length)).Select(s => s * 32767).ToArray();
        }

        /// <summary>
        /// The recorder and the tuner are the only ones to ask for the microphone, and each asks once: denied, a take is
        /// silent; allowed, the tuner fires the microphone's note to its page and a take holds it, ready in the player.
        /// </summary>
        [Fact]
        public void MicrophoneIsHeardOnceAllowed()
        {
            _ = BridgeTests.output;
            waitFor(() => MusicReaderGame.instance?.isInitialized() ?? false);
            string microphone = Path.Combine(TestHome.Folder, "microphone.wav");
            writeWav(microphone, tone(440, 2));
            Environment.SetEnvironmentVariable("MUSICREADER_MICROPHONE", microphone);
            object recorder = call(appType("MusicReader_Common.MEDIA.SoundRecorder"), "getInstance");
            answerPermission("deny");
            Assert.All(take(recorder, 700, "Denied"), s => Assert.True(Math.Abs(s) < 1));

            // The tuner's page is on top, as when the page starts the tuner.
            BridgeTests.bridge("BROWSER?path=settings%2Fscreen.htm");
            lock (BridgeTests.output)
                BridgeTests.output.Clear();
            Assert.Equal("called", BridgeTests.bridge("ACTION?name=Tuner%20Listen%20Start"));
            BridgeTests.drain();
            answerPermission("grant");
            // Started before the answer, the tuner heard nothing: started again, it hears the microphone.
            BridgeTests.bridge("ACTION?name=Tuner%20Listen");
            BridgeTests.bridge("ACTION?name=Tuner%20Listen%20Start");
            BridgeTests.waitForOutput("script tuner_fire(");
            BridgeTests.bridge("ACTION?name=Tuner%20Listen");
            Match fired;
            lock (BridgeTests.output)
                fired = Regex.Match(BridgeTests.output.ToString(), @"script tuner_fire\(([\d.]+), (\d+), (-?\d+)\)");
            Assert.InRange(double.Parse(fired.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), 439, 441);
            Assert.Equal("69", fired.Groups[2].Value);
            Assert.InRange(int.Parse(fired.Groups[3].Value), -2, 2);

            Assert.Equal(69, track(take(recorder, 1500, "Take"), 440).MidiNote);
            Assert.InRange(int.Parse(player("DURATION")), 1300, 1800);
            MusicPlayer.getInstance().playPause();
            Assert.EndsWith(".ogg", Speaker.Played().Last().Source);
            MusicPlayer.getInstance().unloadSong();
        }

        [Fact]
        public void PlayerPlaysTheChosenSongAfterAMidiSongOrATake()
        {
            _ = BridgeTests.output;
            waitFor(() => MusicReaderGame.instance?.isInitialized() ?? false);
            // Three quarter notes at 120 bpm: 1500 ms.
            long mid = song("song.mid", path => File.WriteAllBytes(path, Convert.FromHexString(
                "4d546864000000060000000101e04d54726b0000002600ff510307a12000903c648360803c0000903e648360803e0000904064836080400000ff2f00")));
            long wav = song("song.wav", path => writeWav(path, tone(440, 2)));

            Assert.Equal("OK", player("SONG&value=" + mid));
            Assert.Equal("1500", player("DURATION"));
            // The player bound to the MIDI output replaces the first one in the background, before a user picks again.
            Thread.Sleep(500);
            Assert.Equal("OK", player("SONG&value=" + wav));
            Assert.Equal("2000", player("DURATION"));
            int before = Speaker.Played().Length;
            Assert.Equal("called", BridgeTests.bridge("ACTION?name=Musicplayer%20Play-Pause"));
            waitFor(() => Speaker.Played().Length > before);
            Assert.EndsWith("song.wav", Speaker.Played().Last().Source);

            // A take the recorder hands to the player (SoundRecorder.Stop): played, stopped (reloaded), then a song chosen.
            string take = Path.Combine(FolderConfig.getTempFolder(), "player take.wav");
            writeWav(take, tone(220, 0.5));
            MusicPlayer.getInstance().setFilePath(take);
            Assert.Equal("500", player("DURATION"));
            MusicPlayer.getInstance().playPause();
            Assert.EndsWith("player take.wav", Speaker.Played().Last().Source);
            Assert.Equal("called", BridgeTests.bridge("ACTION?name=Musicplayer%20Stop"));
            BridgeTests.drain();
            Assert.Equal("Stopped", player("STATE"));
            Assert.Equal("500", player("DURATION"));
            Assert.Equal("OK", player("SONG&value=" + wav));
            Assert.Equal("2000", player("DURATION"));
            Assert.Equal(wav.ToString(), player("SONG"));
            // A song of the same file name in another folder is played, not the copy of the first.
            long other = song("Other/song.wav", path => { Directory.CreateDirectory(Path.GetDirectoryName(path)); writeWav(path, tone(440, 1)); });
            Assert.Equal("OK", player("SONG&value=" + other));
            Assert.Equal("1000", player("DURATION"));
            MusicPlayer.getInstance().unloadSong();
        }

        [Fact]
        public void MidiShortcutReachesItsAction()
        {
            // A learnt shortcut, as the settings page saves it.
            Settings.setString("MIDI Shortcut: 90 3C", Actions.PageNext.name);
            Type listener = appType("COMMON.COMMON.ActionListener");
            call(listener, "reload");
            Assert.True((bool)call(listener, "hasMIDIActions"));
            Assert.Equal(VirtualMidiPorts.Input.Id, Assert.Single(MIDIFunctions.getInputs()).Id);
            MIDIFunctions.setInput(VirtualMidiPorts.Input.Id);
            Assert.Equal(VirtualMidiPorts.Input.Id, MIDIFunctions.getInput().Id);
            MIDIFunctions.startMIDIListener();
            queue().Clear();

            MIDIFunctions.startWaitForMidiEvent();
            VirtualMidiPorts.Receive("90 3C 64");
            Assert.Equal("90 3C", MIDIFunctions.getWaitForMidiEvent());
            MIDIFunctions.stopWaitForMidiEvent();
            Assert.Empty(queue());

            // What the host's `midi 90 3C 7F` does.
            VirtualMidiPorts.Receive("90 3C 7F");
            Assert.Same(Actions.PageNext.action, Assert.Single(queue()));
            queue().Clear();
            VirtualMidiPorts.Receive("80 3C 00");
            Assert.Empty(queue());
        }

        [Fact]
        public void MetronomeBeatsAtItsTempo()
        {
            if (MRActivity.instance == null)
            {
                Host.Program.Start(null);
            }
            // LauncherActivity makes the metronome at start (Metronome.instance() is not thread-safe).
            waitFor(() => Metronome.hasInstance());
            Settings.setInt(Settings.metronome_sound_int, 1);
            Metronome metronome = Metronome.instance();
            int before = Speaker.Played().Length;
            Func<PlayedSound[]> beats = () => Speaker.Played().Skip(before).Where(s => s.Source.Contains("Metronome")).Take(7).ToArray();
            metronome.start(240, 3);
            waitFor(() => beats().Length == 7, 10);
            metronome.stop();

            PlayedSound[] played = beats();
            Assert.InRange((played.Last().At - played.First().At).TotalMilliseconds / 6, 220, 280);
            Assert.Equal("HLLHLLH", string.Concat(played.Select(b => b.Source.EndsWith("MetronomeH.wav") ? "H" : "L")));
        }
    }
}
