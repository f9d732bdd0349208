/*
 * Drives a metronome from a thread-pool timer. Each timer period advances a beat counter that
 * wraps from the beats-per-measure back to 1, tells the browser page the new beat, plays a click
 * and re-prepares the next player. Clicks come from two rotating sets of three MediaPlayer
 * instances loaded from app assets: one set for the first beat of a measure, one for the other
 * beats. Speed, beat count, counter and the sound and flash flags are static, so the instance from
 * instance() and the static accessors share them. The timer stays idle until start is called.
 */
using System;
using Android.Media;
using System.Threading;
using MusicReader_Common.COMMON.UTILS;

namespace MusicReader_Common.MEDIA
{
    public class Metronome
    {
        private MetronomeStateState s;
        /// <summary>
        /// Created disarmed in the constructor. start arms it with the beat period and stop disarms
        /// it, so this one timer serves every start and stop.
        /// </summary>
        private Timer tmr;

        private static int speed = 100;
        private static int ticks = 4;
        /// <summary>
        /// Beat last reported, where 1 is the first beat of a measure. start sets it to ticks, so
        /// the first tick wraps to 1 and begins with the first-beat click.
        /// </summary>
        private static int counter = 1;
        private static bool running = false;
        /// <summary>
        /// Three players per click, so one slot can be re-prepared after playing while the next
        /// slot is used. Only slot 0 is filled at construction; prepareSound1 and prepareSound2
        /// create the other slots the first time the rotation reaches them.
        /// </summary>
        static MediaPlayer[] sound1 = new MediaPlayer[3];
        static MediaPlayer[] sound2 = new MediaPlayer[3];
        static bool initialized = false;

        static bool soundOn = false;
        static bool flashOn = false;
        static bool onScreen = false;

        static Metronome instance_ = null;


        /// <summary>
        /// Asset name without extension until initBeatSounds appends the extension that loaded;
        /// after that, prepareSound1 and prepareSound2 use the full name.
        /// </summary>
        static string firstBeatFile = "MetronomeH";
        static string otherBeatFile = "MetronomeL";

        public static bool hasInstance()
        {
            return instance_ != null;
        }
        public static Metronome instance()
        {
            if (instance_ == null)
                instance_ = new Metronome();
            return instance_;
        }

        Metronome()
        {
            s = new MetronomeStateState();
            tmr = new Timer(performTick, s, Timeout.Infinite, Timeout.Infinite);
            // prepareMediaPlayer contains no await, so initBeatSounds runs to its end before
            // returning, and slot 0 of each array is set before initialized becomes true.
            initBeatSounds();

            initialized = true;
        }

        /// <summary>
        /// Loads the .wav clicks and, if opening them throws a Java exception, loads .mp3 instead.
        /// The extension is added to the name fields only after both players of that format are set
        /// up.
        /// </summary>
        public async void initBeatSounds()
        {
            string ext;

            try
            {
                ext = "wav";
                sound1[0] = await prepareMediaPlayer(sound1[0], firstBeatFile + "." + ext);
                sound2[0] = await prepareMediaPlayer(sound2[0], otherBeatFile + "." + ext);
                firstBeatFile = firstBeatFile + "." + ext;
                otherBeatFile = otherBeatFile + "." + ext;
            }
            catch (Java.Lang.Exception e)
            {
                ext = "mp3";
                sound1[0] = await prepareMediaPlayer(sound1[0], firstBeatFile + "." + ext);
                sound2[0] = await prepareMediaPlayer(sound2[0], otherBeatFile + "." + ext);
                firstBeatFile = firstBeatFile + "." + ext;
                otherBeatFile = otherBeatFile + "." + ext;
            }
        }

        /// <summary>
        /// Re-prepares the player that playSound1 has just moved the index sound1Index onto, ready
        /// for a later first-beat click.
        /// </summary>
        public static async System.Threading.Tasks.Task prepareSound1()
        {
            sound1[sound1Index] = await prepareMediaPlayer(sound1[sound1Index], firstBeatFile);
        }

        public static async System.Threading.Tasks.Task prepareSound2()
        {
            sound2[sound2Index] = await prepareMediaPlayer(sound2[sound2Index], otherBeatFile);
        }

        /// <summary>
        /// Resets mp, or creates a player when mp is null, and points it at the asset through its
        /// file descriptor, offset and length. PrepareAsync returns before preparation ends, so the
        /// returned player may not yet be ready to Start.
        /// </summary>
        public static async System.Threading.Tasks.Task<MediaPlayer> prepareMediaPlayer(MediaPlayer mp, string file)
        {
            if (mp == null)
                mp = new MediaPlayer();
            else
                mp.Reset();

            Android.Content.Res.AssetFileDescriptor afd = MusicReader5.MRActivity.instance.Assets.OpenFd(@file);
            mp.SetDataSource(afd.FileDescriptor, afd.StartOffset, afd.Length);
            afd.Close();
            mp.PrepareAsync();
            return mp;
        }

        /// <summary>
        /// Runs on a timer thread. With ticks 4, counter 4 gives newCounter 5, which wraps to 1 and
        /// plays the first-beat click; counter 2 gives 3 and plays the other click. The click plays
        /// here at once, while the page update, the counter write and the re-prepare are scheduled
        /// on the main thread.
        /// </summary>
        private static void performTick(object s)
		{
			if (!initialized)
				return;
			int newCounter = counter + 1;

			if (newCounter > ticks)
				newCounter = 1;
			
            MusicReader5.MainThreadScheduler.schedule(() =>
			{
				MusicReader5.BrowserWindow.Instance().doJavascript("metronome_down(" + newCounter + ");");
				counter = newCounter;
			});
			
			// Played before the re-prepare is scheduled, because prepareSound1 and prepareSound2
			// act on the slot that playSound has just advanced to.
			playSound(newCounter);

			MusicReader5.MainThreadScheduler.schedule(() =>
			{
                if (newCounter == 1)
                    prepareSound1();
                else
                    prepareSound2();
			});
        }

        public void updateMetronomeSettings()
        {
            //if Metronome Window is running and a setting is changed by options, the changes should be applied directly
            onScreen = Settings.getInt(Settings.metronome_fullscreen_flash_int, 0) == 1;
            soundOn = Settings.getInt(Settings.metronome_sound_int, 1) == 1;
            flashOn = Settings.getInt(Settings.metronome_led_flash_int, 0) == 1;
        }

		private static void playSound(int c)
		{
            if(soundOn){
				if (c == 1)
					playSound1();
				else					
					playSound2();
            }
		}

        public void start()
        {
            running = true;
            long file_id = MusicReader5.PlayListManager.getCurrentFile().piece_id;
            //from global
            int bpm = Settings.getInt(Settings.metronome_beats_per_minute_int, 120);
            int bpMeasure = Settings.getInt(Settings.metronome_beats_per_measure_int, 4);

            //Override with song specific settings
            bpm = Settings.getInt(Settings.metronome_beats_per_minute_int + "-" + file_id, bpm);
            bpMeasure = Settings.getInt(Settings.metronome_beats_per_measure_int + "-" + file_id, bpMeasure);
            start(bpm, bpMeasure);
        }

		/// <summary>
		/// speed is beats per minute and must be positive, because the period is 60000 / speed ms;
		/// for example, 120 gives 500 ms. The first tick fires one period after this call.
		/// </summary>
		public void start(int speed, int ticks)
		{
			running = true;
			Metronome.speed = speed;
			Metronome.ticks = ticks;
			
            soundOn = Settings.getInt(Settings.metronome_sound_int, 1) == 1;
            flashOn = Settings.getInt(Settings.metronome_led_flash_int, 0) == 1;
            onScreen = Settings.getInt(Settings.metronome_fullscreen_flash_int, 0) == 1;
            tmr.Change(60000 / speed, 60000 / speed);
			counter = ticks;
		}
		
		public void stop()
		{
			running = false;
			// Timeout.Infinite halts ticking without disposing the timer.
			tmr.Change(Timeout.Infinite, Timeout.Infinite);
		}

        public bool isRunning()
        {
            return running;
        }

        public static bool onScreenBeat()
        {
            return running && onScreen;
        }

        public static int getBeatNr()
        {
            return counter;
        }

        public static int getBeats()
        {
            return ticks;
        }

        static int sound1Index = 0;
        private static System.Threading.Tasks.Task sound1Task = null;
        /// <summary>
        /// Starts the slot at sound1Index, then advances the index modulo 3 (0, 1, 2, 0, ...). The
        /// slot now under the index is the one prepareSound1 prepares next.
        /// </summary>
        static void playSound1()
        {
			if (sound1[sound1Index] != null)
				sound1[sound1Index].Start();
            sound1Index = (sound1Index + 1) % sound1.Length;
        }

        static int sound2Index = 0;
        private static System.Threading.Tasks.Task sound2Task = null;
        /// <summary>
        /// Same rotation as playSound1, for the other-beat players that prepareSound2 prepares.
        /// </summary>
        static void playSound2()
        {
			sound2[sound2Index].Start();
            sound2Index = (sound2Index + 1) % sound2.Length;
        }
    }

    class MetronomeStateState
    {

    }
}
