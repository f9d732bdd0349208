// Stand-in for Android.Widget (part of Mono.Android).
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    [Register("android/widget/ListView", DoNotGenerateAcw = true)]
    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context)
        {
        }

        protected ListView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    [Register("android/widget/ImageView", DoNotGenerateAcw = true)]
    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        protected ImageView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    [Register("android/widget/LinearLayout", DoNotGenerateAcw = true)]
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        protected LinearLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    [Register("android/widget/RelativeLayout", DoNotGenerateAcw = true)]
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        protected RelativeLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    [Register("android/widget/FrameLayout", DoNotGenerateAcw = true)]
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        protected FrameLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        [Register("android/widget/FrameLayout$LayoutParams", DoNotGenerateAcw = true)]
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>
            /// Gravity is only kept in this object, unlike Mono.Android, where it reads and writes
            /// the Java field.
            /// </summary>
            public GravityFlags Gravity { get; set; }
        }
    }

    [Register("android/widget/Scroller", DoNotGenerateAcw = true)]
    public class Scroller : Java.Lang.Object
    {
        /// <summary>
        /// The context is ignored and no Java-side scroller is created, unlike Mono.Android, whose
        /// constructor builds the Java instance.
        /// </summary>
        public Scroller(Context context)
        {
        }

        protected Scroller(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}
