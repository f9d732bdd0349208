// Stand-in for the Cocos2D-XNA engine (Cocos2D): application component, director, touch/keyboard dispatch, draw manager.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Cocos2D
{
    public class CCApplication : DrawableGameComponent
    {
        protected static CCApplication s_pSharedApplication;
        private readonly List<CCTouch> touches = new List<CCTouch>();

        public CCApplication(Game game, GraphicsDeviceManager graphics) : base(game)
        {
            // Unlike the engine's constructor, this one does not record itself as
            // SharedApplication, so that value stays null until a subclass sets
            // s_pSharedApplication.
            game.Activated += (sender, e) => ApplicationWillEnterForeground();
            game.Deactivated += (sender, e) => ApplicationDidEnterBackground();
        }

        public static CCApplication SharedApplication => s_pSharedApplication;

        public virtual bool UseInputStateManagement => false;

        public virtual bool ApplicationDidFinishLaunching()
        {
            return false;
        }

        public virtual void ApplicationDidEnterBackground()
        {
        }

        public virtual void ApplicationWillEnterForeground()
        {
        }

        /// <summary>Modified engine: the touches that are down now.</summary>
        public List<CCTouch> getCurrentTouches()
        {
            lock (touches)
            {
                return new List<CCTouch>(touches);
            }
        }

        public override void Initialize()
        {
            ApplicationDidFinishLaunching();
        }

        public override void Update(GameTime gameTime)
        {
            processTouches();
            CCDirector.SharedDirector.KeyboardDispatcher.DispatchKeyboardState();
        }

        public override void Draw(GameTime gameTime)
        {
            CCDrawManager.BeginDraw();
            // This only draws the scene graph. The engine's director loop would also run the
            // scheduler and actions each frame, and nothing here does that.
            CCDirector.SharedDirector.RunningScene?.visit();
            CCDrawManager.EndDraw();
        }

        // Consecutive events of one kind (several fingers moving together) reach the layers as one call.
        private void processTouches()
        {
            List<CCTouch> batch = new List<CCTouch>();
            TouchLocationState phase = TouchLocationState.Invalid;
            foreach (TouchLocation e in TouchPanel.TakeEvents())
            {
                CCTouch touch;
                lock (touches)
                {
                    touch = touches.FirstOrDefault(t => t.Id == e.Id);
                    if (touch == null && e.State != TouchLocationState.Pressed)
                    {
                        continue;
                    }
                    if (e.State != phase || batch.Contains(touch))
                    {
                        dispatch(batch, phase);
                        batch = new List<CCTouch>();
                        phase = e.State;
                    }
                    if (touch == null)
                    {
                        touch = new CCTouch(e.Id, e.Position.X, e.Position.Y);
                        touches.Add(touch);
                    }
                    else
                    {
                        touch.moveTo(new CCPoint(e.Position.X, e.Position.Y));
                    }
                    if (e.State == TouchLocationState.Released)
                    {
                        touches.Remove(touch);
                    }
                }
                batch.Add(touch);
            }
            dispatch(batch, phase);
        }

        private static void dispatch(List<CCTouch> batch, TouchLocationState phase)
        {
            if (batch.Count == 0)
            {
                return;
            }
            // Every registered node gets the whole batch through the plural methods, whatever its
            // TouchMode. The engine instead sends each touch separately to one-by-one nodes and
            // lets them claim it. TouchesCancelled is never called here.
            foreach (CCNode node in CCDirector.SharedDirector.delegates(CCDirector.SharedDirector.touchDelegates))
            {
                // A node inside a hidden parent (a hidden page) gets no touches either.
                bool hidden = false;
                for (CCNode n = node; n != null; n = n.Parent)
                {
                    hidden |= !n.Visible;
                }
                if (hidden)
                {
                    continue;
                }
                if (phase == TouchLocationState.Pressed)
                {
                    node.TouchesBegan(batch);
                }
                else if (phase == TouchLocationState.Moved)
                {
                    node.TouchesMoved(batch);
                }
                else
                {
                    node.TouchesEnded(batch);
                }
            }
        }
    }

    public class CCTouch
    {
        public CCTouch(int id, float x, float y)
        {
            Id = id;
            LocationInView = previousLocationInView = new CCPoint(x, y);
        }

        private CCPoint previousLocationInView;

        internal int Id { get; }

        /// <summary>Screen coordinates (y down).</summary>
        public CCPoint LocationInView { get; private set; }

        /// <summary>Scene coordinates (y up).</summary>
        public CCPoint Location => toGl(LocationInView);
        public CCPoint PreviousLocation => toGl(previousLocationInView);

        internal void moveTo(CCPoint locationInView)
        {
            previousLocationInView = LocationInView;
            LocationInView = locationInView;
        }

        private static CCPoint toGl(CCPoint p)
        {
            return new CCPoint(p.X, CCDirector.SharedDirector.WinSize.Height - p.Y);
        }
    }

    public class CCDirector
    {
        private double animationInterval = 1.0 / 60;
        private CCScene runningScene;
        internal readonly List<CCNode> touchDelegates = new List<CCNode>();
        internal readonly List<CCNode> keyboardDelegates = new List<CCNode>();

        public static CCDirector SharedDirector { get; } = new CCDirector();

        public CCDirectorProjection Projection { get; set; }
        /// <summary>
        /// This value is only stored: nothing here draws the frame statistics that the engine shows
        /// when it is set.
        /// </summary>
        public bool DisplayStats { get; set; }
        public CCKeyboardDispatcher KeyboardDispatcher { get; } = new CCKeyboardDispatcher();
        public CCScene RunningScene => runningScene;
        internal CCSize WinSize => CCDrawManager.FrameSize;

        /// <summary>Seconds between frames; the game loop waits this long (see Game.breakWaitAndContinue).</summary>
        public double AnimationInterval
        {
            get { return animationInterval; }
            set
            {
                animationInterval = value;
                Game game = CCApplication.SharedApplication?.Game;
                if (game != null)
                {
                    game.TargetElapsedTime = TimeSpan.FromSeconds(value);
                }
            }
        }

        /// <summary>The window size follows CCDrawManager.FrameSize, so there is nothing to recompute.</summary>
        public void SetOpenGlView()
        {
        }

        /// <summary>Nothing pauses the director here, so there is nothing to resume.</summary>
        public void Resume()
        {
        }

        public void RunWithScene(CCScene scene)
        {
            setScene(scene);
        }

        public void PushScene(CCScene scene)
        {
            // This replaces the running scene and exits it, where the engine's PushScene keeps it
            // on a stack beneath the new scene.
            setScene(scene);
        }

        private void setScene(CCScene scene)
        {
            runningScene?.onExit();
            runningScene = scene;
            scene.onEnter();
        }

        // Like the engine's dispatchers: the latest registered is served first, each node once.
        internal void register(List<CCNode> list, CCNode node, bool add)
        {
            lock (list)
            {
                if (!add)
                {
                    list.Remove(node);
                }
                else if (!list.Contains(node))
                {
                    list.Insert(0, node);
                }
            }
        }

        internal CCNode[] delegates(List<CCNode> list)
        {
            lock (list)
            {
                return list.ToArray();
            }
        }
    }

    public class CCKeyboardDispatcher
    {
        private Keys[] previous = new Keys[0];
        private readonly Queue<(Keys key, bool down)> pending = new Queue<(Keys, bool)>();
        private bool dispatching;

        /// <summary>
        /// Tells the keyboard-enabled layers which keys went down or up since the last call. It is called
        /// from the loop and from the platform's key events: changes reach the layers once each, in order,
        /// from one caller at a time.
        /// </summary>
        public void DispatchKeyboardState()
        {
            lock (pending)
            {
                Keys[] now = Keyboard.GetState().GetPressedKeys();
                foreach (Keys key in now.Except(previous))
                {
                    pending.Enqueue((key, true));
                }
                foreach (Keys key in previous.Except(now))
                {
                    pending.Enqueue((key, false));
                }
                previous = now;
                if (dispatching)
                {
                    return;
                }
                dispatching = true;
            }
            while (true)
            {
                (Keys key, bool down) change;
                lock (pending)
                {
                    if (pending.Count == 0)
                    {
                        dispatching = false;
                        return;
                    }
                    change = pending.Dequeue();
                }
                foreach (CCNode node in CCDirector.SharedDirector.delegates(CCDirector.SharedDirector.keyboardDelegates))
                {
                    if (change.down)
                    {
                        node.KeyPressed(change.key);
                    }
                    else
                    {
                        node.KeyReleased(change.key);
                    }
                }
            }
        }
    }

    public static class CCDrawManager
    {
        public static SpriteBatch spriteBatch;

        public static GraphicsDevice GraphicsDevice { get; private set; }
        public static CCSize FrameSize { get; set; }

        public static void InitializeDisplay(Game game, GraphicsDeviceManager graphics, DisplayOrientation supportedOrientations)
        {
            graphics.SupportedOrientations = supportedOrientations;
            GraphicsDevice = graphics.GraphicsDevice;
            spriteBatch = new SpriteBatch(GraphicsDevice);
            FrameSize = new CCSize(graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);
        }

        public static void SetViewPort(int x, int y, int width, int height)
        {
            GraphicsDevice.Viewport = new Viewport(x, y, width, height);
        }

        /// <summary>Drawing goes to the back buffer again.</summary>
        public static void BeginDraw()
        {
            GraphicsDevice?.SetRenderTarget(null);
        }

        public static void EndDraw()
        {
        }
    }

    /// <summary>Nothing is rasterised: these draw nothing.</summary>
    public static class CCDrawingPrimitives
    {
        public static void Begin()
        {
        }

        public static void End()
        {
        }

        public static void DrawRect(CCRect rect, CCColor4B color)
        {
        }

        public static void DrawSolidRect(CCPoint origin, CCPoint destination, CCColor4B color)
        {
        }
    }
}
