// Stand-in for the Cocos2D-XNA engine (Cocos2D): the scene graph with real transforms, bounding boxes and touch/keyboard registration.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Cocos2D
{
    public class CCNode
    {
        private static uint orderOfArrivalCounter = 1;
        internal uint orderOfArrival;
        internal bool running;
        private int zOrder;
        private CCSize contentSize;
        private bool touchEnabled;
        private bool keyboardEnabled;
        protected bool ignoreAnchorPointForPosition;

        public CCNode Parent { get; private set; }
        public CCRawList<CCNode> Children { get; private set; }
        public int ChildrenCount => Children == null ? 0 : Children.count;
        public bool Visible { get; set; } = true;
        protected CCPoint AnchorPoint { get; set; }
        public CCPoint Position { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public CCTouchMode TouchMode { get; set; } = CCTouchMode.OneByOne;
        public CCKeyboardMode KeyboardMode { get; set; }

        public int ZOrder
        {
            get { return zOrder; }
            set
            {
                zOrder = value;
                orderOfArrival = orderOfArrivalCounter++;
            }
        }

        public float PositionX
        {
            get { return Position.X; }
            set { Position = new CCPoint(value, Position.Y); }
        }

        public float PositionY
        {
            get { return Position.Y; }
            set { Position = new CCPoint(Position.X, value); }
        }

        public void SetPosition(float x, float y)
        {
            Position = new CCPoint(x, y);
        }

        public float Scale
        {
            get { return ScaleX; }
            set { ScaleX = ScaleY = value; }
        }

        public virtual CCSize ContentSize
        {
            get { return contentSize; }
            set { contentSize = value; }
        }

        /// <summary>The content size with the node's scale applied.</summary>
        public CCSize ContentSizeInPixels => new CCSize(ContentSize.Width * ScaleX, ContentSize.Height * ScaleY);

        public CCRect BoundingBox => transformRect(new CCRect(0, 0, ContentSize.Width, ContentSize.Height), nodeToParent());
        public CCRect WorldBoundingBox => transformRect(new CCRect(0, 0, ContentSize.Width, ContentSize.Height), nodeToWorld());

        public CCPoint ConvertToNodeSpace(CCPoint worldPoint)
        {
            Transform t = nodeToWorld();
            return new CCPoint((worldPoint.X - t.tx) / t.sx, (worldPoint.Y - t.ty) / t.sy);
        }

        public CCPoint ConvertTouchToNodeSpace(CCTouch touch)
        {
            return ConvertToNodeSpace(touch.Location);
        }

        /// <summary>
        /// Modified engine: the part of this node left visible by the screen and by every ancestor
        /// layer that clips its children, in this node's coordinates multiplied by its scale
        /// (Zero when nothing is visible).
        /// </summary>
        public CCRect getVisibleArea()
        {
            CCSize win = CCDirector.SharedDirector.WinSize;
            CCRect r = WorldBoundingBox.Intersection(new CCRect(0, 0, win.Width, win.Height));
            for (CCNode p = Parent; p != null; p = p.Parent)
            {
                if (p is CCLayer l && l.ChildClippingMode != CCClipMode.None)
                {
                    r = r.Intersection(p.WorldBoundingBox);
                }
            }
            if (r.Equals(CCRect.Zero))
            {
                return CCRect.Zero;
            }
            CCPoint a = ConvertToNodeSpace(r.LowerLeft), b = ConvertToNodeSpace(r.UpperRight);
            return new CCRect(a.X * ScaleX, a.Y * ScaleY, (b.X - a.X) * ScaleX, (b.Y - a.Y) * ScaleY);
        }

        public void AddChild(CCNode child)
        {
            if (Children == null)
            {
                Children = new CCRawList<CCNode>();
            }
            Children.Add(child);
            child.Parent = this;
            child.orderOfArrival = orderOfArrivalCounter++;
            if (running)
            {
                child.onEnter();
            }
        }

        public void RemoveChild(CCNode child)
        {
            if (Children != null && child != null && Children.Remove(child))
            {
                detach(child);
            }
        }

        public void RemoveAllChildren()
        {
            if (Children == null)
            {
                return;
            }
            CCNode[] old = Children.ToArray();
            Children.Clear();
            foreach (CCNode child in old)
            {
                detach(child);
            }
        }

        public void RemoveFromParent()
        {
            Parent?.RemoveChild(this);
        }

        /// <summary>
        /// Does nothing. The engine's Cleanup stops the node's actions and scheduled selectors, and
        /// this stub has neither.
        /// </summary>
        public void Cleanup()
        {
        }

        public virtual void Draw()
        {
        }

        public bool TouchEnabled
        {
            get { return touchEnabled; }
            set
            {
                if (touchEnabled != value)
                {
                    touchEnabled = value;
                    if (running)
                    {
                        CCDirector.SharedDirector.register(CCDirector.SharedDirector.touchDelegates, this, value);
                    }
                }
            }
        }

        public bool KeyboardEnabled
        {
            get { return keyboardEnabled; }
            set
            {
                if (keyboardEnabled != value)
                {
                    keyboardEnabled = value;
                    if (running)
                    {
                        CCDirector.SharedDirector.register(CCDirector.SharedDirector.keyboardDelegates, this, value);
                    }
                }
            }
        }

        public virtual void TouchesBegan(List<CCTouch> touches)
        {
        }

        public virtual void TouchesMoved(List<CCTouch> touches)
        {
        }

        public virtual void TouchesEnded(List<CCTouch> touches)
        {
        }

        public virtual void TouchesCancelled(List<CCTouch> touches)
        {
        }

        public virtual void KeyPressed(Keys key)
        {
        }

        public virtual void KeyReleased(Keys key)
        {
        }

        /// <summary>Draws this node and its visible children, ordered by z-order then arrival.</summary>
        internal void visit()
        {
            if (!Visible)
            {
                return;
            }
            CCNode[] children = Children == null ? new CCNode[0] : Children.ToArray();
            Array.Sort(children, (a, b) => a.zOrder != b.zOrder ? a.zOrder.CompareTo(b.zOrder) : a.orderOfArrival.CompareTo(b.orderOfArrival));
            int i = 0;
            for (; i < children.Length && children[i].zOrder < 0; i++)
            {
                children[i].visit();
            }
            // Draw is called with no transform applied, while the engine's visit applies the
            // node's transform before drawing.
            Draw();
            for (; i < children.Length; i++)
            {
                children[i].visit();
            }
        }

        // Parents register before their children, as the engine's OnEnter does.
        internal void onEnter()
        {
            CCDirector director = CCDirector.SharedDirector;
            if (touchEnabled)
            {
                director.register(director.touchDelegates, this, true);
            }
            foreach (CCNode child in Children == null ? new CCNode[0] : Children.ToArray())
            {
                child.onEnter();
            }
            running = true;
            if (keyboardEnabled)
            {
                director.register(director.keyboardDelegates, this, true);
            }
        }

        internal void onExit()
        {
            CCDirector director = CCDirector.SharedDirector;
            director.register(director.touchDelegates, this, false);
            director.register(director.keyboardDelegates, this, false);
            running = false;
            foreach (CCNode child in Children == null ? new CCNode[0] : Children.ToArray())
            {
                child.onExit();
            }
        }

        private void detach(CCNode child)
        {
            if (running)
            {
                child.onExit();
            }
            child.Cleanup();
            child.Parent = null;
        }

        private struct Transform
        {
            public float sx, sy, tx, ty;
        }

        private Transform nodeToParent()
        {
            float ax = ContentSize.Width * AnchorPoint.X, ay = ContentSize.Height * AnchorPoint.Y;
            float x = Position.X + (ignoreAnchorPointForPosition ? ax : 0) - ax * ScaleX;
            float y = Position.Y + (ignoreAnchorPointForPosition ? ay : 0) - ay * ScaleY;
            return new Transform { sx = ScaleX, sy = ScaleY, tx = x, ty = y };
        }

        private Transform nodeToWorld()
        {
            Transform t = nodeToParent();
            for (CCNode p = Parent; p != null; p = p.Parent)
            {
                Transform pt = p.nodeToParent();
                t = new Transform { sx = pt.sx * t.sx, sy = pt.sy * t.sy, tx = pt.sx * t.tx + pt.tx, ty = pt.sy * t.ty + pt.ty };
            }
            return t;
        }

        private static CCRect transformRect(CCRect r, Transform t)
        {
            float x1 = t.sx * r.MinX + t.tx, x2 = t.sx * r.MaxX + t.tx;
            float y1 = t.sy * r.MinY + t.ty, y2 = t.sy * r.MaxY + t.ty;
            return new CCRect(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
        }
    }

    public class CCScene : CCNode
    {
        public CCScene()
        {
            AnchorPoint = new CCPoint(0.5f, 0.5f);
            ignoreAnchorPointForPosition = true;
            ContentSize = CCDirector.SharedDirector.WinSize;
        }
    }

    public class CCLayer : CCNode
    {
        public CCLayer() : this(CCClipMode.None)
        {
        }

        public CCLayer(CCClipMode clipMode)
        {
            ChildClippingMode = clipMode;
            AnchorPoint = new CCPoint(0.5f, 0.5f);
            ignoreAnchorPointForPosition = true;
            ContentSize = CCDirector.SharedDirector.WinSize;
            TouchMode = CCTouchMode.AllAtOnce;
        }

        /// <summary>Kept for getVisibleArea; nothing is rasterised, so nothing is clipped.</summary>
        public CCClipMode ChildClippingMode { get; set; }
    }

    public class CCLayerRGBA : CCLayer
    {
        public virtual CCColor3B Color { get; set; } = CCColor3B.White;
        public virtual byte Opacity { get; set; } = 255;
    }

    public class CCLayerColor : CCLayerRGBA
    {
        public CCLayerColor()
        {
            Color = CCColor3B.Black;
            Opacity = 0;
        }
    }

    public class CCSprite : CCNode
    {
        public CCSprite()
        {
            AnchorPoint = new CCPoint(0.5f, 0.5f);
        }

        private CCTexture2D texture;

        /// <summary>Set to null, the sprite keeps the texture it had (disposed, it is no longer defined).</summary>
        public CCTexture2D Texture
        {
            get { return texture; }
            set { texture = value ?? texture; }
        }

        public CCColor3B Color { get; set; } = CCColor3B.White;

        public bool InitWithTexture(CCTexture2D texture)
        {
            Texture = texture;
            ContentSize = texture == null ? CCSize.Zero : texture.ContentSize;
            return texture != null;
        }
    }

    /// <summary>
    /// A text label. Nothing is rasterised: its texture is blank and sized from the text, about
    /// 0.6 of the font size per character wide and 1.2 of it high.
    /// </summary>
    public class CCLabel : CCSprite
    {
        private string text;
        private string fontName;
        private float fontSize;

        public CCLabel(string text, string fontName, float fontSize)
        {
            this.text = text;
            this.fontName = fontName;
            this.fontSize = fontSize;
            updateTexture();
        }

        public string Text
        {
            get { return text; }
            set { text = value; updateTexture(); }
        }

        public string FontName
        {
            get { return fontName; }
            set { fontName = value; updateTexture(); }
        }

        public float FontSize
        {
            get { return fontSize; }
            set { fontSize = value; updateTexture(); }
        }

        private void updateTexture()
        {
            int width = Math.Max(1, (int)Math.Ceiling(fontSize * 0.6f * (text ?? "").Length));
            int height = Math.Max(1, (int)Math.Ceiling(fontSize * 1.2f));
            if (Texture != null && Texture.IsTextureDefined && ContentSize.Width == width && ContentSize.Height == height)
            {
                return;
            }
            CCTexture2D old = Texture;
            CCTexture2D texture = new CCTexture2D();
            texture.Init(width, height);
            InitWithTexture(texture);
            old?.Dispose();
        }
    }

    public class CCTexture2D : IDisposable
    {
        public Texture2D XNATexture { get; private set; }
        public bool IsDisposed { get; private set; }
        public bool IsTextureDefined => XNATexture != null && !XNATexture.IsDisposed;
        internal CCSize ContentSize => XNATexture == null ? CCSize.Zero : new CCSize(XNATexture.Width, XNATexture.Height);

        public bool Init(int width, int height)
        {
            return InitWithTexture(new Texture2D(CCDrawManager.GraphicsDevice, width, height, false, SurfaceFormat.Color));
        }

        public bool InitWithTexture(Texture2D texture)
        {
            if (texture == null || texture.IsDisposed)
            {
                return false;
            }
            XNATexture = texture;
            return true;
        }

        public void Dispose()
        {
            XNATexture?.Dispose();
            IsDisposed = true;
        }
    }
}
