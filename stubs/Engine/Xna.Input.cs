// Stand-in for Microsoft.Xna.Framework.Input(.Touch) (modified MonoGame); KeyDown/KeyUp, Wheel and AddEvent are the platform's input side.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        None = 0, Back = 8, Tab = 9, Enter = 13, Pause = 19, CapsLock = 20, Escape = 27, Space = 32,
        PageUp = 33, PageDown = 34, End = 35, Home = 36, Left = 37, Up = 38, Right = 39, Down = 40,
        PrintScreen = 44, Insert = 45, Delete = 46,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftWindows = 91, RightWindows = 92, Apps = 93,
        NumPad0 = 96, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        Multiply = 106, Add = 107, Subtract = 109, Decimal = 110, Divide = 111,
        F1 = 112, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        NumLock = 144, Scroll = 145,
        LeftShift = 160, RightShift = 161, LeftControl = 162, RightControl = 163, LeftAlt = 164, RightAlt = 165,
        VolumeMute = 173, VolumeDown = 174, VolumeUp = 175,
        MediaNextTrack = 176, MediaPreviousTrack = 177, MediaStop = 178, MediaPlayPause = 179,
        OemSemicolon = 186, OemPlus = 187, OemComma = 188, OemMinus = 189, OemPeriod = 190, OemQuestion = 191,
        OemTilde = 192, OemOpenBrackets = 219, OemPipe = 220, OemCloseBrackets = 221, OemQuotes = 222
    }

    public struct KeyboardState
    {
        private readonly Keys[] pressed;

        internal KeyboardState(Keys[] pressed)
        {
            this.pressed = pressed;
        }

        public Keys[] GetPressedKeys()
        {
            return pressed ?? new Keys[0];
        }
    }

    public static class Keyboard
    {
        private static readonly List<Keys> down = new List<Keys>();

        public static KeyboardState GetState()
        {
            lock (down)
            {
                return new KeyboardState(down.ToArray());
            }
        }

        public static void KeyDown(Keys key)
        {
            lock (down)
            {
                if (!down.Contains(key))
                {
                    down.Add(key);
                }
            }
            Game.keyPressAction?.Invoke();
        }

        public static void KeyUp(Keys key)
        {
            lock (down)
            {
                down.Remove(key);
            }
            Game.keyPressAction?.Invoke();
        }
    }

    public struct MouseState
    {
        public MouseState(int x, int y, int scrollWheelValue)
        {
            X = x;
            Y = y;
            ScrollWheelValue = scrollWheelValue;
        }

        public int X { get; }
        public int Y { get; }
        public int ScrollWheelValue { get; }
        public Point Position => new Point(X, Y);
    }

    public static class Mouse
    {
        private static MouseState state;

        // Modified engine: a stylus touching (enablePen, with whether the menu opens) and leaving
        // (disablePen); isEraser tells which end touches.
        public static System.Action<bool> enablePen;
        public static System.Action disablePen;
        public static bool isEraser;

        public static MouseState GetState()
        {
            return state;
        }

        public static void Wheel(int x, int y, int delta)
        {
            // Only Wheel sets this state, so it holds no buttons and its position is that of the
            // last wheel event; MonoGame's MouseState also follows pointer moves and buttons.
            state = new MouseState(x, y, state.ScrollWheelValue + delta);
        }
    }
}

namespace Microsoft.Xna.Framework.Input.Touch
{
    public enum TouchLocationState
    {
        Invalid,
        Moved,
        Pressed,
        Released
    }

    public struct TouchLocation
    {
        public TouchLocation(int id, TouchLocationState state, Vector2 position)
        {
            Id = id;
            State = state;
            Position = position;
        }

        public int Id { get; }
        public TouchLocationState State { get; }
        public Vector2 Position { get; }
    }

    public static class TouchPanel
    {
        private static readonly List<TouchLocation> events = new List<TouchLocation>();

        public static int DisplayWidth { get; set; }
        public static int DisplayHeight { get; set; }

        /// <summary>Queues a touch for the next frame; events queued together are one gesture step.</summary>
        public static void AddEvent(int id, TouchLocationState state, Vector2 position)
        {
            lock (events)
            {
                events.Add(new TouchLocation(id, state, position));
            }
            Game.touchAction?.Invoke();
        }

        internal static TouchLocation[] TakeEvents()
        {
            lock (events)
            {
                TouchLocation[] taken = events.ToArray();
                events.Clear();
                return taken;
            }
        }
    }
}
