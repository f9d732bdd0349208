/*
 * Throttles the Cocos2D frame rate so the app renders at full speed only for a short time after
 * activity. Callers ask for full speed through resumeFor, which moves a shared deadline forward.
 * The game loop calls checkKeepRunning every frame, and once the deadline has passed, pause
 * chooses a slower interval based on which windows are showing. All of this state lives in static
 * fields shared by every caller.
 */
using AWS;
using Android.App;
using Android.Content;
using Android.OS;
using Java.IO;
using MusicReader5_DB;
using System;

namespace MusicReader5
{
    public class AppControl
    {
        private static long startRunning = 0;
        private static int frameCount = 0;
        private static bool paused = true;
        public static int resumeTime = 100 ;
        public static int resumeTimeLong = 1000 ;

        /// <summary>
        /// AnimationInterval values are seconds per frame. The full rate is 1/60, about 0.0167 s.
        /// The two slow rates give 4 frames per second (0.25) and 2 frames per second (0.5).
        /// </summary>
        private static double high_rate = 1.0 /MusicReaderApp.kDefaultFPS;
        private static double low_rate = 0.25;
        private static double lowest_rate = 0.5;

        /// <summary>
        /// Deadline in milliseconds until which the loop stays at full rate.
        /// </summary>
        private static long runningUntil = DatabaseAccess.currentTimeMillis() + 10;

        private static Cocos2D.CCDirector director = Cocos2D.CCDirector.SharedDirector;


        public static void pause()
        {
            double n_rate = high_rate;
            try
            {
                paused = true;
                DatabaseAccess.currentTimeMillis();
                // When touch is disabled, the full rate is kept even while paused. Otherwise the
                // rate is 0.25 s while the browser or authentication window is on top, and 0.5 s
                // in all other cases.
                if (MainInterfaceScene.sharedInstance.TouchEnabled)
                {
                    if (BrowserWindow.Instance().isVisibleOnTop() || COMMON.UI.AuthenticationWindow.Instance().isVisibleOnTop())
                    {
                        n_rate = low_rate;
                    }
                    else
                    {
                        n_rate = lowest_rate;

                    }

                }
                else
                {
                    n_rate = high_rate;

                }

                Cocos2D.CCDirector.SharedDirector.AnimationInterval = n_rate;

            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Pause Exception:" + e.Message + "-" + e.StackTrace);
            }
        }

        public static Boolean isPaused()
        {
            return paused;
        }
        public static void resumeFor(int ms)
        {
            // The flag is set in the MusicReaderApp constructor, so requests made before that are
            // dropped.
            if (!MusicReaderApp.initialized) return;
            try
            {
                long now = DatabaseAccess.currentTimeMillis();
                // Max keeps a short request from cutting an earlier, longer one. For example, a
                // deadline at now+1000 survives a later resumeFor(100).
                runningUntil = Math.Max(now + ms, runningUntil);
                // The reset and the wake-up call happen only on the transition back to full speed,
                // not on every request.
                if (paused || director.AnimationInterval != high_rate)
                {
                    paused = false;
                    startRunning = now;
                    frameCount = 0;
                    director.AnimationInterval = high_rate;
                    MusicReaderGame.breakWaitAndContinue();
                }
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Resume Exception:" + e.Message + "-" + e.StackTrace);
            }
        }

        public static void checkKeepRunning()
        {
            if (!paused)
            {
                frameCount++;
                if (runningUntil < DatabaseAccess.currentTimeMillis())
                {
                     pause();
                }
            }
            else
            {
                // While paused, pause runs every frame, so the slow rate follows windows as they
                // open or close.
                pause();
            }
        }


    }
}
