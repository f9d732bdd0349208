// Stand-in for Android.Views windows (part of Mono.Android): a window's content sits in its decor view;
// the one display has the size the device host gives it; layouts are inflated from the app's resources.
using System;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;

namespace Android.Views
{
    [Register("android/view/Window", DoNotGenerateAcw = true)]
    public class Window : Java.Lang.Object
    {
        internal bool Shown;

        public Window(Context context)
        {
            Context = context;
            DecorView = new FrameLayout(context) { window = this };
        }

        public Context Context { get; }

        public View DecorView { get; }

        public IWindowManager WindowManager => WindowManagerImpl.Instance;

        public void SetContentView(View view)
        {
            var content = (ViewGroup)DecorView;
            content.RemoveAllViews();
            content.AddView(view);
        }

        /// <summary>
        /// Always true here; Android throws once content has been set.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId) => true;

        public void AddFlags(WindowManagerFlags flags)
        {
        }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
        }

        /// <summary>
        /// Only logs the title here.
        /// </summary>
        public void SetTitle(string title)
        {
            Android.Util.Logcat.Write("Window", "title " + title);
        }

        public void SetDimAmount(float amount)
        {
        }

        public void SetLayout(int width, int height)
        {
        }

        public void SetGravity(GravityFlags gravity)
        {
        }

        public void SetBackgroundDrawableResource(int resId)
        {
        }
    }

    [Register("android/view/WindowManager", DoNotGenerateAcw = true)]
    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        internal static readonly WindowManagerImpl Instance = new WindowManagerImpl();

        public Display DefaultDisplay => Display.Default;
    }

    [Register("android/view/Display", DoNotGenerateAcw = true)]
    public sealed class Display : Java.Lang.Object
    {
        internal static readonly Display Default = new Display();

        internal int width = 1280, height = 800;

        public void GetSize(Point outSize)
        {
            outSize.X = width;
            outSize.Y = height;
        }

        /// <summary>
        /// Same as GetSize here; on Android the real size also covers system decorations.
        /// </summary>
        public void GetRealSize(Point outSize) => GetSize(outSize);

        public void GetRectSize(Rect outSize) => outSize.Set(0, 0, width, height);
    }

    [Register("android/view/WindowManager$LayoutParams", DoNotGenerateAcw = true)]
    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        /// <summary>
        /// Type, flags and format are ignored here; Android keeps them in the parameters.
        /// </summary>
        public WindowManagerLayoutParams(WindowManagerTypes type, WindowManagerFlags flags, Format format) : base(-1, -1)
        {
        }

        public int X { get; set; }

        public int Y { get; set; }

        public GravityFlags Gravity { get; set; }
    }

    [Register("android/view/LayoutInflater", DoNotGenerateAcw = true)]
    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        internal LayoutInflater(Context context)
        {
            this.context = context;
        }

        /// <summary>Builds the views of a layout resource (elements named by their Android.Widget or Android.Views class).</summary>
        public View Inflate(int resource, ViewGroup root)
        {
            View view = inflate(XDocument.Load(Android.Content.Res.Resources.fileOf(resource)).Root);
            root?.AddView(view);
            return root ?? view;
        }

        View inflate(XElement element)
        {
            Type type = typeof(View).Assembly.GetType("Android.Widget." + element.Name.LocalName) ?? typeof(View).Assembly.GetType("Android.Views." + element.Name.LocalName)
                ?? throw new Java.Lang.RuntimeException("Binary XML file: Error inflating class " + element.Name.LocalName);
            // Only the context is passed: XML attributes and layout parameters are not applied
            // here, unlike Android.
            var view = (View)Activator.CreateInstance(type, context);
            foreach (XElement child in element.Elements())
                ((ViewGroup)view).AddView(inflate(child));
            return view;
        }
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    public enum WindowManagerTypes
    {
        ApplicationPanel = 1000,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        NotTouchModal = 0x20,
        KeepScreenOn = 0x80,
        Fullscreen = 0x400,
    }
}
