// Stand-in for Microsoft.Xna.Framework.Graphics (modified MonoGame): textures hold real RGBA pixels; nothing is rasterised.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice
    {
        private RenderTargetBinding[] renderTargets = new RenderTargetBinding[0];

        public PresentationParameters PresentationParameters { get; } = new PresentationParameters();
        public Viewport Viewport { get; set; }
        public Rectangle ScissorRectangle { get; set; }
        public BlendState BlendState { get; set; } = BlendState.AlphaBlend;
        public DepthStencilState DepthStencilState { get; set; } = new DepthStencilState();
        public RasterizerState RasterizerState { get; set; } = new RasterizerState();
        public SamplerState[] SamplerStates { get; } = { new SamplerState() };

        public RenderTargetBinding[] GetRenderTargets()
        {
            return (RenderTargetBinding[])renderTargets.Clone();
        }

        public void SetRenderTargets(params RenderTargetBinding[] targets)
        {
            // Viewport and ScissorRectangle are left as they were, whereas MonoGame resets them to
            // the size of the first bound target, or to the back buffer when none is bound.
            renderTargets = targets == null ? new RenderTargetBinding[0] : (RenderTargetBinding[])targets.Clone();
        }

        public void SetRenderTarget(RenderTarget2D target)
        {
            renderTargets = target == null ? new RenderTargetBinding[0] : new RenderTargetBinding[] { target };
        }

        /// <summary>Fills the bound render targets; the back buffer keeps no pixels.</summary>
        public void Clear(Color color)
        {
            foreach (RenderTargetBinding b in renderTargets)
            {
                MemoryMarshal.Cast<byte, Color>(b.RenderTarget.pixels.AsSpan()).Fill(color);
            }
        }

        /// <summary>
        /// Draws nothing and checks no argument, where MonoGame renders the primitives and throws
        /// on a null vertex array.
        /// </summary>
        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; } = SurfaceFormat.Color;
        public Rectangle Bounds => new Rectangle(0, 0, BackBufferWidth, BackBufferHeight);
    }

    public struct Viewport
    {
        public int X, Y, Width, Height;

        public Viewport(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    public abstract class GraphicsResource : IDisposable
    {
        public GraphicsDevice GraphicsDevice { get; protected set; }
        public bool IsDisposed { get; private set; }

        public virtual void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>Width x Height pixels of 4 bytes (R, G, B, A).</summary>
    public class Texture2D : GraphicsResource
    {
        internal readonly byte[] pixels;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height) : this(graphicsDevice, width, height, false, SurfaceFormat.Color)
        {
        }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, bool mipmap, SurfaceFormat format)
        {
            // A null device is accepted here, whereas MonoGame throws ArgumentNullException for
            // it.
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentOutOfRangeException(width <= 0 ? nameof(width) : nameof(height));
            }
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
            pixels = new byte[width * height * 4];
        }

        public int Width { get; }
        public int Height { get; }

        public void SetData<T>(T[] data) where T : struct
        {
            ReadOnlySpan<byte> bytes = MemoryMarshal.AsBytes(data.AsSpan());
            if (bytes.Length != pixels.Length)
            {
                throw new ArgumentException("The data does not match the texture size.", nameof(data));
            }
            bytes.CopyTo(pixels);
        }

        public void GetData<T>(T[] data) where T : struct
        {
            Span<byte> bytes = MemoryMarshal.AsBytes(data.AsSpan());
            if (bytes.Length != pixels.Length)
            {
                throw new ArgumentException("The data does not match the texture size.", nameof(data));
            }
            pixels.CopyTo(bytes);
        }
    }

    public class RenderTarget2D : Texture2D
    {
        /// <summary>
        /// Depth format, multisample count and usage are ignored, so a DiscardContents target keeps
        /// its pixels when bound again, where MonoGame clears such a target on binding.
        /// </summary>
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, bool mipMap, SurfaceFormat preferredFormat,
            DepthFormat preferredDepthFormat, int preferredMultiSampleCount, RenderTargetUsage usage)
            : base(graphicsDevice, width, height, mipMap, preferredFormat)
        {
        }
    }

    public struct RenderTargetBinding
    {
        public RenderTargetBinding(RenderTarget2D renderTarget)
        {
            RenderTarget = renderTarget;
        }

        public RenderTarget2D RenderTarget { get; }

        public static implicit operator RenderTargetBinding(RenderTarget2D renderTarget)
        {
            return new RenderTargetBinding(renderTarget);
        }
    }

    public class SpriteBatch : GraphicsResource
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
        }

        /// <summary>
        /// Begin, Draw and End keep no state and draw nothing, so calls out of order pass silently,
        /// where MonoGame throws InvalidOperationException for a second Begin or for Draw or End
        /// without Begin.
        /// </summary>
        public void Begin(SpriteSortMode sortMode = SpriteSortMode.Deferred, BlendState blendState = null, SamplerState samplerState = null,
            DepthStencilState depthStencilState = null, RasterizerState rasterizerState = null, Effect effect = null)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
        }

        public void Draw(Texture2D texture, Vector2? position = null, Rectangle? destinationRectangle = null)
        {
        }

        public void End()
        {
        }
    }

    public class Effect : GraphicsResource
    {
        public EffectTechnique CurrentTechnique { get; } = new EffectTechnique();
    }

    public class EffectTechnique
    {
        public List<EffectPass> Passes { get; } = new List<EffectPass> { new EffectPass() };
    }

    public class EffectPass
    {
        public void Apply()
        {
        }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device)
        {
            GraphicsDevice = device;
        }

        public bool VertexColorEnabled { get; set; }
        public Matrix Projection { get; set; }
        public Matrix View { get; set; }
        public Matrix World { get; set; }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }
    }

    public class BlendState
    {
        public static readonly BlendState AlphaBlend = new BlendState();
        public static readonly BlendState NonPremultiplied = new BlendState();
    }

    public class DepthStencilState
    {
    }

    public class RasterizerState
    {
    }

    public class SamplerState
    {
    }

    public enum SpriteSortMode
    {
        Deferred
    }

    public enum SurfaceFormat
    {
        Color
    }

    public enum DepthFormat
    {
        None
    }

    public enum PrimitiveType
    {
        TriangleList
    }

    public enum RenderTargetUsage
    {
        DiscardContents,
        PreserveContents
    }
}
