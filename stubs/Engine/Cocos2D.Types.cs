// Stand-in for the Cocos2D-XNA engine (Cocos2D): points, sizes, rectangles, colours, enums and small helpers.
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace Cocos2D
{
    public struct CCPoint
    {
        public static readonly CCPoint Zero = new CCPoint(0, 0);

        public float X;
        public float Y;

        public CCPoint(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static float Distance(CCPoint a, CCPoint b)
        {
            return MathF.Sqrt(a.DistanceSQ(ref b));
        }

        public float DistanceSQ(ref CCPoint p)
        {
            return (X - p.X) * (X - p.X) + (Y - p.Y) * (Y - p.Y);
        }

        public static bool operator ==(CCPoint a, CCPoint b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(CCPoint a, CCPoint b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is CCPoint p && p == this;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(X, Y);
        }

        public static implicit operator Vector3(CCPoint p)
        {
            return new Vector3(p.X, p.Y, 0);
        }

        public override string ToString()
        {
            return "CCPoint : (x=" + X + ", y=" + Y + ")";
        }
    }

    public struct CCSize
    {
        public static readonly CCSize Zero = new CCSize(0, 0);

        public float Width;
        public float Height;

        public CCSize(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public override string ToString()
        {
            return Width + " x " + Height;
        }
    }

    public struct CCRect
    {
        public static readonly CCRect Zero = new CCRect(0, 0, 0, 0);

        public CCPoint Origin;
        public CCSize Size;

        public CCRect(float x, float y, float width, float height)
        {
            Origin = new CCPoint(x, y);
            Size = new CCSize(width, height);
        }

        public float MinX => Origin.X;
        public float MaxX => Origin.X + Size.Width;
        public float MinY => Origin.Y;
        public float MaxY => Origin.Y + Size.Height;
        public CCPoint LowerLeft => new CCPoint(MinX, MinY);
        public CCPoint UpperRight => new CCPoint(MaxX, MaxY);
        public CCPoint Center => new CCPoint(Origin.X + Size.Width / 2, Origin.Y + Size.Height / 2);

        public bool ContainsPoint(CCPoint p)
        {
            return p.X >= MinX && p.X <= MaxX && p.Y >= MinY && p.Y <= MaxY;
        }

        public bool IntersectsRect(CCRect r)
        {
            return !(MaxX < r.MinX || r.MaxX < MinX || MaxY < r.MinY || r.MaxY < MinY);
        }

        /// <summary>The overlap of both rectangles, or Zero when they do not meet.</summary>
        public CCRect Intersection(CCRect r)
        {
            if (!IntersectsRect(r))
            {
                return Zero;
            }
            float minX = Math.Max(MinX, r.MinX), minY = Math.Max(MinY, r.MinY);
            return new CCRect(minX, minY, Math.Min(MaxX, r.MaxX) - minX, Math.Min(MaxY, r.MaxY) - minY);
        }

        public override string ToString()
        {
            return "CCRect : (x=" + Origin.X + ", y=" + Origin.Y + ", width=" + Size.Width + ", height=" + Size.Height + ")";
        }
    }

    public struct CCColor3B
    {
        /// <summary>
        /// The engine's CCColor3B names more colours, such as yellow, green and blue; this stub
        /// defines only these three.
        /// </summary>
        public static readonly CCColor3B White = new CCColor3B(255, 255, 255);
        public static readonly CCColor3B Black = new CCColor3B(0, 0, 0);
        public static readonly CCColor3B Red = new CCColor3B(255, 0, 0);

        public byte R;
        public byte G;
        public byte B;

        public CCColor3B(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }
    }

    public struct CCColor4B
    {
        /// <summary>
        /// As with CCColor3B, the engine names more colours than this stub's five.
        /// </summary>
        public static readonly CCColor4B White = new CCColor4B(255, 255, 255, 255);
        public static readonly CCColor4B Black = new CCColor4B(0, 0, 0, 255);
        public static readonly CCColor4B Red = new CCColor4B(255, 0, 0, 255);
        public static readonly CCColor4B Blue = new CCColor4B(0, 0, 255, 255);
        public static readonly CCColor4B Orange = new CCColor4B(255, 127, 0, 255);

        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public CCColor4B(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public CCColor4B(byte r, byte g, byte b) : this(r, g, b, 255)
        {
        }

        /// <summary>Components given on the 0-255 scale, as the app passes them (ints included).</summary>
        public CCColor4B(float r, float g, float b, float a)
            : this((byte)Math.Clamp(r, 0, 255), (byte)Math.Clamp(g, 0, 255), (byte)Math.Clamp(b, 0, 255), (byte)Math.Clamp(a, 0, 255))
        {
        }

        /// <summary>"R,G,B,A", the format stroke, image and text colours are stored in.</summary>
        public override string ToString()
        {
            return R + "," + G + "," + B + "," + A;
        }

        public static CCColor4B Parse(string s)
        {
            string[] f = s.Split(',');
            return new CCColor4B(byte.Parse(f[0].Trim()), byte.Parse(f[1].Trim()), byte.Parse(f[2].Trim()), byte.Parse(f[3].Trim()));
        }

        public static implicit operator CCColor4B(CCColor3B c)
        {
            return new CCColor4B(c.R, c.G, c.B, 255);
        }

        public static explicit operator CCColor3B(CCColor4B c)
        {
            return new CCColor3B(c.R, c.G, c.B);
        }

        public static implicit operator Color(CCColor4B c)
        {
            return new Color(c.R, c.G, c.B, c.A);
        }
    }

    public enum CCClipMode
    {
        None,
        Bounds,
        // Modified engine: clipping by the scissor rectangle.
        BoundsWithScissor
    }

    public enum CCTouchMode
    {
        AllAtOnce,
        OneByOne
    }

    public enum CCKeyboardMode
    {
        KEY_ALL
    }

    /// <summary>
    /// The engine's enum also has 3D, custom and default projections; this stub offers only the 2D
    /// one, so code choosing another will not compile against it.
    /// </summary>
    public enum CCDirectorProjection
    {
        Projection2D
    }

    /// <summary>The engine's child list: a public count and an indexer over an array.</summary>
    public class CCRawList<T>
    {
        private T[] items = new T[4];
        public int count;

        public T this[int index]
        {
            get
            {
                if ((uint)index >= (uint)count)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }
                return items[index];
            }
        }

        /// <summary>
        /// In the engine, CCRawList is a full public list that any caller can add to, remove from
        /// and clear. Here those three are internal, so app code can only read count and the
        /// indexer.
        /// </summary>
        internal void Add(T item)
        {
            if (count == items.Length)
            {
                Array.Resize(ref items, count * 2);
            }
            items[count++] = item;
        }

        internal bool Remove(T item)
        {
            int i = Array.IndexOf(items, item, 0, count);
            if (i < 0)
            {
                return false;
            }
            Array.Copy(items, i + 1, items, i, count - i - 1);
            items[--count] = default(T);
            return true;
        }

        internal void Clear()
        {
            Array.Clear(items, 0, count);
            count = 0;
        }

        internal T[] ToArray()
        {
            T[] a = new T[count];
            Array.Copy(items, a, count);
            return a;
        }
    }

    public static class CCSplineMath
    {
        public static float CubicBezier(float a, float b, float c, float d, float t)
        {
            float u = 1 - t;
            return u * u * u * a + 3 * t * u * u * b + 3 * t * t * u * c + t * t * t * d;
        }
    }

    public static class CCTask
    {
        public static Task RunAsync(Action action)
        {
            return Task.Run(action);
        }
    }
}
