// Stand-in for Microsoft.Xna.Framework of the app's modified MonoGame (Android): the game and its loop thread, the graphics device manager, math types.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Android.App.Activity
    {
        public AndroidGameActivity()
        {
            Game.Activity = this;
        }

        protected override void OnPause()
        {
            base.OnPause();
            Game.instance?.setActive(false);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Game.instance?.setActive(true);
        }
    }

    public class Game
    {
        public static AndroidGameActivity Activity { get; internal set; }

        // Modified engine: called by the platform on every key event and every touch event.
        public static Action keyPressAction;
        public static Action touchAction;

        internal static Game instance;
        private static readonly AutoResetEvent wake = new AutoResetEvent(false);
        private volatile bool exiting;

        public Game()
        {
            instance = this;
            Services.AddService(typeof(Android.Views.View), new Android.Views.View(Activity));
        }

        public GameServiceContainer Services { get; } = new GameServiceContainer();
        public List<GameComponent> Components { get; } = new List<GameComponent>();
        public ContentManager Content { get; } = new ContentManager();
        public GameWindow Window { get; } = new GameWindow();
        public bool IsMouseVisible { get; set; }
        public TimeSpan TargetElapsedTime { get; set; } = TimeSpan.FromTicks(166667);

        /// <summary>False while the activity is paused: the loop then runs no frame.</summary>
        public bool IsActive { get; private set; } = true;
        public event EventHandler<EventArgs> Activated;
        public event EventHandler<EventArgs> Deactivated;

        internal void setActive(bool active)
        {
            if (IsActive != active)
            {
                IsActive = active;
                (active ? Activated : Deactivated)?.Invoke(this, EventArgs.Empty);
                wake.Set();
            }
        }

        /// <summary>Starts the loop on its own thread and returns at once.</summary>
        public void Run()
        {
            new Thread(loop) { IsBackground = true, Name = "Game loop" }.Start();
        }

        public void Exit()
        {
            exiting = true;
            wake.Set();
        }

        /// <summary>Modified engine: ends the wait between two frames at once.</summary>
        public static void breakWaitAndContinue()
        {
            wake.Set();
        }

        protected virtual void Update(GameTime gameTime)
        {
            // Every component is updated in list order here, whereas MonoGame skips disabled
            // components and follows UpdateOrder.
            foreach (GameComponent c in Components.ToArray())
            {
                c.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            // Every DrawableGameComponent is drawn in list order here, whereas MonoGame skips
            // invisible ones and follows DrawOrder.
            foreach (GameComponent c in Components.ToArray())
            {
                (c as DrawableGameComponent)?.Draw(gameTime);
            }
        }

        private void loop()
        {
            // Only components already in the list when the loop starts get Initialize, on the loop
            // thread; MonoGame also initializes a component as soon as it is added after start.
            foreach (GameComponent c in Components.ToArray())
            {
                c.Initialize();
            }
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan last = TimeSpan.Zero;
            while (!exiting)
            {
                if (!IsActive)
                {
                    wake.WaitOne(TargetElapsedTime);
                    continue;
                }
                TimeSpan start = clock.Elapsed;
                // Elapsed time is the wall time since the previous frame began: on the first frame
                // it is the time since the stopwatch started, and after a resume it includes the
                // paused stretch. MonoGame's default fixed time step instead reports
                // TargetElapsedTime and runs extra Updates to catch up.
                GameTime time = new GameTime(start, start - last);
                last = start;
                Update(time);
                if (exiting)
                {
                    break;
                }
                Draw(time);
                TimeSpan wait = TargetElapsedTime - (clock.Elapsed - start);
                if (wait > TimeSpan.Zero)
                {
                    wake.WaitOne(wait);
                }
            }
        }
    }

    public class GameTime
    {
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get; }
        public TimeSpan ElapsedGameTime { get; }
    }

    public class GameComponent
    {
        public GameComponent(Game game)
        {
            Game = game;
        }

        public Game Game { get; }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game) : base(game)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }
    }

    public class GameServiceContainer
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// Adding a type a second time replaces its provider in this stub, whereas MonoGame throws;
        /// the null and type-match checks MonoGame makes on the arguments are absent here too.
        /// </summary>
        public void AddService(Type type, object provider)
        {
            services[type] = provider;
        }

        public object GetService(Type type)
        {
            return services.TryGetValue(type, out object s) ? s : null;
        }
    }

    public class GameWindow
    {
        public Rectangle ClientBounds { get; internal set; }
    }

    public class GraphicsDeviceManager
    {
        private readonly Game game;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            ApplyChanges();
        }

        public GraphicsDevice GraphicsDevice { get; } = new GraphicsDevice();
        public bool IsFullScreen { get; set; }
        public int PreferredBackBufferWidth { get; set; } = 800;
        public int PreferredBackBufferHeight { get; set; } = 480;
        public DisplayOrientation SupportedOrientations { get; set; }

        public void ApplyChanges()
        {
            GraphicsDevice.PresentationParameters.BackBufferWidth = PreferredBackBufferWidth;
            GraphicsDevice.PresentationParameters.BackBufferHeight = PreferredBackBufferHeight;
            GraphicsDevice.Viewport = new Viewport(0, 0, PreferredBackBufferWidth, PreferredBackBufferHeight);
            game.Window.ClientBounds = new Rectangle(0, 0, PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    [Flags]
    public enum DisplayOrientation
    {
        LandscapeLeft = 1,
        LandscapeRight = 2,
        Portrait = 4,
        PortraitUpsideDown = 8
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Color
    {
        public byte R, G, B, A;

        public Color(int r, int g, int b, int a)
        {
            R = (byte)Math.Clamp(r, 0, 255);
            G = (byte)Math.Clamp(g, 0, 255);
            B = (byte)Math.Clamp(b, 0, 255);
            A = (byte)Math.Clamp(a, 0, 255);
        }

        public static Color White => new Color(255, 255, 255, 255);
        public static Color Black => new Color(0, 0, 0, 255);
        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color CornflowerBlue => new Color(100, 149, 237, 255);

        public static Color operator *(Color c, float scale)
        {
            return new Color((int)(c.R * scale), (int)(c.G * scale), (int)(c.B * scale), (int)(c.A * scale));
        }

        public static Color Lerp(Color a, Color b, float amount)
        {
            amount = Math.Clamp(amount, 0f, 1f);
            return new Color((int)(a.R + (b.R - a.R) * amount), (int)(a.G + (b.G - a.G) * amount),
                (int)(a.B + (b.B - a.B) * amount), (int)(a.A + (b.A - a.A) * amount));
        }
    }

    public struct Point
    {
        public int X, Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero => new Vector2(0, 0);

        public static float Distance(Vector2 a, Vector2 b)
        {
            return MathF.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public bool Contains(int x, int y)
        {
            return X <= x && x < X + Width && Y <= y && y < Y + Height;
        }

        public override string ToString()
        {
            return "{X:" + X + " Y:" + Y + " Width:" + Width + " Height:" + Height + "}";
        }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public static Matrix Identity => new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1 };

        public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top, float zNearPlane, float zFarPlane)
        {
            return new Matrix
            {
                M11 = 2f / (right - left),
                M22 = 2f / (top - bottom),
                M33 = 1f / (zNearPlane - zFarPlane),
                M41 = (left + right) / (left - right),
                M42 = (top + bottom) / (bottom - top),
                M43 = zNearPlane / (zNearPlane - zFarPlane),
                M44 = 1
            };
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public string RootDirectory { get; set; } = "";
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState
    {
        Playing,
        Paused,
        Stopped
    }
}
