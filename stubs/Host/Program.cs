// The Android device: launches the app's MainLauncher activity with an intent, runs the main looper and
// reads one command a line from standard input, as a person would act on the device (README.md, "Start").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Webkit;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Uri = Android.Net.Uri;

namespace Host
{
    public static class Program
    {
        static Type launcher;
        static int touchId;
        static volatile bool running = true;

        /// <summary>Where the device log, the app's log and the results of commands go (standard output unless set).</summary>
        public static TextWriter Output
        {
            get => Logcat.Out;
            set => Logcat.Out = TextWriter.Synchronized(value);
        }

        public static int Main(string[] args)
        {
            Looper.PrepareMainLooper();
            launch(args.FirstOrDefault());
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null && Execute(line))
                {
                }
                if (line == null)
                    Execute("quit");
            }) { IsBackground = true, Name = "input" }.Start();
            Looper.Loop();
            return 0;
        }

        /// <summary>Starts the device once per process (for tests): its main looper on a thread of its own, then the app's
        /// launch; later calls return at once. At the process's exit the app is closed as by quit.</summary>
        public static void Start(string file)
        {
            lock (typeof(Program))
            {
                if (Looper.MainLooper != null)
                    return;
                var ready = new ManualResetEventSlim();
                new Thread(() =>
                {
                    Looper.PrepareMainLooper();
                    ready.Set();
                    Looper.Loop();
                }) { IsBackground = true, Name = "main" }.Start();
                ready.Wait();
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Execute("quit");
                launch(file);
            }
        }

        /// <summary>Launches the app's MainLauncher activity: with a VIEW intent of the file when one is given, else MAIN.</summary>
        static void launch(string file)
        {
            Assembly app = Assembly.Load("MusicReader5");
            launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            ActivityThread.App = app;
            followLogs();
            ActivityThread.startActivity(file == null ? new Intent("android.intent.action.MAIN") { activityType = launcher } : viewFile(file));
        }

        /// <summary>Runs one command line; false after quit.</summary>
        public static bool Execute(string line)
        {
            string[] words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
            string[] a = words.Skip(1).ToArray();
            try
            {
                switch (words.FirstOrDefault())
                {
                    case null:
                        break;
                    case "open":
                        onMain(() => ActivityThread.start(viewFile(a[0])));
                        break;
                    case "url":
                        onMain(() => ActivityThread.start(new Intent(Intent.ActionView, Uri.Parse(a[0]))));
                        break;
                    case "tap":
                        var at = new Vector2(float.Parse(a[0]), float.Parse(a[1]));
                        onMain(() =>
                        {
                            int id = ++touchId;
                            TouchPanel.AddEvent(id, TouchLocationState.Pressed, at);
                            TouchPanel.AddEvent(id, TouchLocationState.Released, at);
                        });
                        break;
                    case "drag":
                        float[] d = a.Select(float.Parse).ToArray();
                        int finger = ++touchId;
                        for (int i = 0; i <= 11; i++)
                        {
                            float s = Math.Min(i, 10) / 10f;
                            TouchPanel.AddEvent(finger, i == 0 ? TouchLocationState.Pressed : i < 11 ? TouchLocationState.Moved : TouchLocationState.Released,
                                new Vector2(d[0] + (d[2] - d[0]) * s, d[1] + (d[3] - d[1]) * s));
                            Thread.Sleep((d.Length > 4 ? (int)d[4] : 300) / 11);
                        }
                        break;
                    case "pinch":
                        float[] p = a.Select(float.Parse).ToArray();
                        int first = ++touchId, second = ++touchId;
                        for (int i = 0; i <= 11; i++)
                        {
                            float half = (p[2] + (p[3] - p[2]) * Math.Min(i, 10) / 10f) / 2;
                            var state = i == 0 ? TouchLocationState.Pressed : i < 11 ? TouchLocationState.Moved : TouchLocationState.Released;
                            onMain(() =>
                            {
                                TouchPanel.AddEvent(first, state, new Vector2(p[0] - half, p[1]));
                                TouchPanel.AddEvent(second, state, new Vector2(p[0] + half, p[1]));
                            });
                            Thread.Sleep((p.Length > 4 ? (int)p[4] : 300) / 11);
                        }
                        break;
                    case "pen":
                        var tip = new Vector2(float.Parse(a[0]), float.Parse(a[1]));
                        onMain(() =>
                        {
                            Mouse.isEraser = a.Contains("eraser");
                            Mouse.enablePen?.Invoke(true);
                            int id = ++touchId;
                            TouchPanel.AddEvent(id, TouchLocationState.Pressed, tip);
                            TouchPanel.AddEvent(id, TouchLocationState.Released, tip);
                            Mouse.disablePen?.Invoke();
                        });
                        break;
                    case "wheel":
                        int[] wheel = a.Select(int.Parse).ToArray();
                        onMain(() => Mouse.Wheel(wheel[0], wheel[1], wheel[2]));
                        break;
                    case "key":
                        Keys key = Enum.Parse<Keys>(a[0], true);
                        onMain(() =>
                        {
                            Keyboard.KeyDown(key);
                            Keyboard.KeyUp(key);
                        });
                        break;
                    case "back":
                        onMain(ActivityThread.back);
                        break;
                    case "rotate":
                        onMain(() => ActivityThread.rotate(int.Parse(a[0]), int.Parse(a[1])));
                        break;
                    case "pause":
                    case "resume":
                        onMain(() => ActivityThread.background(words[0] == "pause"));
                        break;
                    case "pedal":
                        Output.WriteLine("pedal " + a[0] + " reached " + JavaSdk.Altelor.AlteLorSimulator.press(int.Parse(a[0])) + " connected pedal(s)");
                        break;
                    case "midi":
                        Commons.Music.Midi.VirtualMidiPorts.Receive(string.Join(" ", a));
                        break;
                    case "page":
                        onMain(() => WebView.pageAsks(a[0]));
                        break;
                    case "pick":
                        Uri[] picked = a.SequenceEqual(new[] { "cancel" }) ? null : a.Select(p => p.Contains("://") ? Uri.Parse(p)
                            : File.Exists(p) ? Uri.FromFile(new Java.IO.File(Path.GetFullPath(p))) : throw new FileNotFoundException(p)).ToArray();
                        onMain(() => ActivityThread.pick(picked));
                        break;
                    case "grant":
                    case "deny":
                        onMain(() => ActivityThread.answerPermissions(words[0] == "grant"));
                        break;
                    case "js":
                        string[] target = a[0].Split('.', 2);
                        for (int i = 0; i < 600 && !WebView.pageLoaded(target[0]); i++)
                            Thread.Sleep(100);
                        Output.WriteLine(WebView.callInterface(target[0], target[1], a.Skip(1).ToArray()) ?? "null");
                        break;
                    case "quit":
                        if (!running)
                            return false;
                        onMain(ActivityThread.finishAll, 10);
                        running = false;
                        Looper.MainLooper.Quit();
                        return false;
                    default:
                        Output.WriteLine("unknown command: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                Output.WriteLine(words[0] + ": " + e.GetType().Name + ": " + e.Message);
            }
            return true;
        }

        static Intent viewFile(string path) => new Intent(Intent.ActionView, Uri.FromFile(new Java.IO.File(Path.GetFullPath(path)))) { activityType = launcher };

        /// <summary>Runs the action on the main thread and waits for it, as input reaches the device; an app that does not
        /// answer in time is reported, as Android reports it (ANR).</summary>
        static void onMain(Action action, int seconds = 60)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
                return;
            }
            Exception error = null;
            var done = new ManualResetEventSlim();
            if (!new Handler(Looper.MainLooper).Post(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
                done.Set();
            }))
                return;
            // Unlike Android, which reports an ANR when input goes unhandled for about 5 seconds,
            // this waits 60 seconds by default. On a timeout it only writes a log line and
            // returns, and the posted action may still run later on the main thread.
            if (!done.Wait(TimeSpan.FromSeconds(seconds)))
                Logcat.Write("ActivityManager", "ANR: the main thread did not answer within " + seconds + " s");
            if (error != null)
                throw error;
        }

        /// <summary>Copies what the app writes to its log files (DebugPrinter: the Logs folder, or public Documents) to the output.</summary>
        static void followLogs()
        {
            string[] dirs = { MusicReader5.FolderConfig.getLogsFolder(), Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath };
            Func<IEnumerable<string>> logs = () => dirs.Where(Directory.Exists).SelectMany(d => Directory.GetFiles(d, "*.log")).OrderBy(Path.GetFileName);
            var offsets = logs().ToDictionary(f => f, f => new FileInfo(f).Length);
            new Thread(() =>
            {
                while (running)
                {
                    foreach (string log in logs())
                    {
                        try
                        {
                            using var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                            offsets.TryGetValue(log, out long offset);
                            if (stream.Length <= offset)
                                continue;
                            var bytes = new byte[stream.Length - offset];
                            stream.Position = offset;
                            stream.ReadExactly(bytes);
                            int end = Array.LastIndexOf(bytes, (byte)'\n') + 1;
                            Output.Write(Encoding.UTF8.GetString(bytes, 0, end));
                            offsets[log] = offset + end;
                        }
                        catch (IOException)
                        {
                        }
                    }
                    Thread.Sleep(50);
                }
            }) { IsBackground = true, Name = "log" }.Start();
        }
    }
}
