/*
 * Hooks the app into Cocos2D as the application object that the game adds as a component. The
 * constructor registers the shared instance, enables all four orientations and sets the static
 * initialized flag, which AppControl waits for. After launch, the director is set up for 2D
 * drawing at 60 FPS with the main interface scene. Background and foreground transitions only
 * request a short burst of full-rate frames.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Cocos2D;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using Stream = System.IO.Stream;

namespace MusicReader5
{
    public class MusicReaderApp : CCApplication
    {
        public static readonly float kDefaultFPS = 60.0f;
        public static bool isFirstStart = false;

        public MusicReaderApp(Game game, GraphicsDeviceManager graphics) : base(game, graphics)
        {
            // Registers this instance as the shared application before the display is initialized.
            s_pSharedApplication = this;

            CCDrawManager.InitializeDisplay(game, graphics, DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight | DisplayOrientation.Portrait | DisplayOrientation.PortraitUpsideDown);
            initialized = true;
        }

        /// <summary>
        /// Read by AppControl.resumeFor, which ignores requests until it is true.
        /// </summary>
        public static bool initialized = false;

        // Opened files for all platforms.
        public static Dictionary<string, Stream> opened_files;


        public override bool ApplicationDidFinishLaunching()
        {
            // initialize director
            CCDirector director = CCDirector.SharedDirector;
            director.SetOpenGlView();

            director.Projection = CCDirectorProjection.Projection2D;

            // Display FPS
            director.DisplayStats = false;

            // set FPS. 60 is default.
            director.AnimationInterval = 1.0 / kDefaultFPS;

            CCScene pScene = MainInterfaceScene.Scene;
            // Starts the main scene when the director has none running; otherwise it is pushed on
            // top of the current one.
            if (director.RunningScene == null)
            {
                director.RunWithScene(pScene);
            }
            else
            {
                director.PushScene(pScene);
            }
            return true;
        }

        // This function will be called when the app is inactive. When comes a phone call,it's be invoked too
        public override void ApplicationDidEnterBackground()
        {
            DebugPrinter.printToConsole("to background");
            // Requests a brief full-rate period instead of pausing, so pending frame work still
            // gets processed.
            AppControl.resumeFor(AppControl.resumeTime);
               
        }


        // this function will be called when the app is active again
        public override void ApplicationWillEnterForeground()
        {
            AppControl.resumeFor(AppControl.resumeTime);
               
        }

        public override bool UseInputStateManagement
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Application version number as a double.
        /// </summary>
        public static double version = 5.72;
    }
}
