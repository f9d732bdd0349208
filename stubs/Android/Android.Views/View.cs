// Stand-in for Android.Views (part of Mono.Android): views that hold their parent, children and layout;
// nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;

namespace Android.Views
{
    [Register("android/view/View", DoNotGenerateAcw = true)]
    public class View : Java.Lang.Object
    {
        internal Window window;

        public View(Context context)
        {
            Context = context;
        }

        protected View(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Context Context { get; }

        public IViewParent Parent { get; internal set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        /// <summary>True when the view hangs in a window that is shown.</summary>
        public bool IsShown
        {
            get
            {
                // Only the root's window is checked; Android also requires every view on the way
                // up to be visible, which these views cannot express.
                View root = this;
                while (root.Parent is View parent)
                    root = parent;
                return root.window != null && root.window.Shown;
            }
        }

        public Rect ClipBounds { get; set; }

        public bool Focusable { get; set; }

        public bool FocusableInTouchMode { get; set; }

        public bool FocusedByDefault { get; set; }

        public bool LongClickable { get; set; }

        public StatusBarVisibility SystemUiVisibility { get; set; }

        /// <summary>
        /// Always null here, even in a shown window, where Android gives the window's token.
        /// </summary>
        public IBinder WindowToken => null;

        public void SetBackgroundColor(Color color)
        {
        }

        public void SetBackgroundResource(int resid)
        {
        }

        public void SetLayerType(LayerType layerType, Paint paint)
        {
        }

        public bool RequestFocus() => Focusable;

        public void Invalidate()
        {
        }

        public void ForceLayout()
        {
        }

        /// <summary>
        /// The whole display size here; Android leaves out the areas taken by system bars.
        /// </summary>
        public void GetWindowVisibleDisplayFrame(Rect outRect) => Display.Default.GetRectSize(outRect);

        /// <summary>
        /// Returns false without passing the event to any child.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e) => false;

        public virtual bool OnCheckIsTextEditor() => false;
    }

    [Register("android/view/ViewParent", DoNotGenerateAcw = true)]
    public interface IViewParent : IJavaObject
    {
    }

    [Register("android/view/ViewGroup", DoNotGenerateAcw = true)]
    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public void AddView(View child)
        {
            lock (children)
            {
                if (child.Parent != null)
                    throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
                children.Add(child);
                child.Parent = this;
            }
        }

        public void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child);
        }

        public void RemoveView(View view)
        {
            lock (children)
                if (children.Remove(view))
                    view.Parent = null;
        }

        public void RemoveAllViews()
        {
            lock (children)
            {
                foreach (View child in children)
                    child.Parent = null;
                children.Clear();
            }
        }

        [Register("android/view/ViewGroup$LayoutParams", DoNotGenerateAcw = true)]
        public class LayoutParams : Java.Lang.Object
        {
            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    [Register("android/view/MotionEvent", DoNotGenerateAcw = true)]
    public sealed class MotionEvent : Java.Lang.Object
    {
    }

    public enum LayerType
    {
        Hardware = 2,
    }

    public enum StatusBarVisibility
    {
        Visible = 0,
    }

    [Flags]
    public enum SystemUiFlags
    {
        Fullscreen = 0x4,
        LayoutStable = 0x100,
        LayoutFullscreen = 0x400,
        ImmersiveSticky = 0x1000,
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17,
        Top = 48,
        Bottom = 80,
    }
}
