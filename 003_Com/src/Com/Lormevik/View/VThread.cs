/*
 * Exposes the Java class com/lormevik/view/VThread to C# as a HandlerThread subclass that also
 * acts as a VNPage page listener. Each public or protected method packs its arguments into a JNI
 * argument block and calls the Java method named by a signature string, using the shared
 * peer-member table. Each method is paired with a static n_ entry point and a Get…Handler factory
 * named in its Register attribute, so Java calls can be routed back into a managed override.
 * Handle lifetimes are managed with GC.KeepAlive around every call that passes an object handle.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Com.Lormevik.Pdf;

namespace Com.Lormevik.View {
    [global::Android.Runtime.Register ("com/lormevik/view/VThread", DoNotGenerateAcw=true)]
    public class VThread : global::Android.OS.HandlerThread, global::Com.Lormevik.Pdf.VNPage.IVNPageListener {
        /// <summary>
        /// The one peer-member table for this class; class_ref, JniPeerMembers, ThresholdClass and
        /// ThresholdType all read from it, so its Java class name must match the one in the
        /// Register attribute above.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/VThread", typeof (VThread));

        internal static nint class_ref {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override nint ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used by the runtime to wrap a Java object that already exists; transfer decides whether
        /// this wrapper takes ownership of the incoming reference or leaves it with the caller.
        /// </summary>
        protected VThread (nint javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register (".ctor", "(Landroid/os/Handler;)V", "")]
        protected unsafe VThread (global::Android.OS.Handler? hand_ui) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string __id = "(Landroid/os/Handler;)V";

            // A non-zero handle here means a Java instance already backs this object, for example
            // when Java created it first, so building a second Java instance is skipped.
            if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                return;

            try {
                var __args = stackalloc JniArgumentValue [1];
                // A null handler is passed to Java as a zero handle rather than dereferenced.
                __args [0] = new JniArgumentValue (hand_ui is null ? IntPtr.Zero : ((global::Java.Lang.Object) hand_ui).Handle);
                // Passing the runtime type rather than VThread lets a managed subclass be created
                // with its own Java class instead of this one.
                var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
                // The new local reference is handed to this object, so it must be stored before
                // FinishCreateInstance runs the Java constructor against it.
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance (__id, this, __args);
            } finally {
                // Keeps hand_ui reachable until the Java call has finished, so its handle stays
                // valid while Java reads it.
                GC.KeepAlive (hand_ui);
            }
        }

        /// <summary>
        /// Cached delegate, created on first request and then reused for every later lookup of this
        /// handler.
        /// </summary>
        static Delegate? cb_BlkDealloc_J;
#pragma warning disable 0169
        /// <summary>
        /// Named in the Register attribute of BlkDealloc, so the runtime calls it by that name to
        /// get the entry point it binds to the Java method.
        /// </summary>
        static Delegate GetBlkDealloc_JHandler ()
        {
            if (cb_BlkDealloc_J is null)
                cb_BlkDealloc_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJ_V) n_BlkDealloc_J);
            return cb_BlkDealloc_J;
        }        

        /// <summary>
        /// Entry point from Java: it finds the managed wrapper for the Java object without taking
        /// its reference, then calls the virtual method so a subclass override runs.
        /// </summary>
        static void n_BlkDealloc_J (nint jnienv, nint native__this, long block)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.VThread> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.BlkDealloc (block);
        }
#pragma warning restore 0169

        [Register ("BlkDealloc", "(J)V", "GetBlkDealloc_JHandler")]
        public virtual unsafe void BlkDealloc (long block)
        {
            // The single long is passed as-is; this wrapper does not check or change the block
            // value.
            var __args = stackalloc JniArgumentValue [1];
            __args [0] = new JniArgumentValue (block);
            _members.InstanceMethods.InvokeVirtualVoidMethod ("BlkDealloc.(J)V", this, __args);
        }

        static Delegate? cb_BlkRender_J;
#pragma warning disable 0169
        static Delegate GetBlkRender_JHandler ()
        {
            if (cb_BlkRender_J is null)
                cb_BlkRender_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJ_V) n_BlkRender_J);
            return cb_BlkRender_J;
        }        

        /// <summary>
        /// Same routing as n_BlkDealloc_J, ending in BlkRender on the managed wrapper.
        /// </summary>
        static void n_BlkRender_J (nint jnienv, nint native__this, long block)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.VThread> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.BlkRender (block);
        }
#pragma warning restore 0169

        [Register ("BlkRender", "(J)V", "GetBlkRender_JHandler")]
        public virtual unsafe void BlkRender (long block)
        {
            var __args = stackalloc JniArgumentValue [1];
            __args [0] = new JniArgumentValue (block);
            _members.InstanceMethods.InvokeVirtualVoidMethod ("BlkRender.(J)V", this, __args);
        }

        static Delegate? cb_Dealloc_J;
#pragma warning disable 0169
        static Delegate GetDealloc_JHandler ()
        {
            if (cb_Dealloc_J is null)
                cb_Dealloc_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJ_V) n_Dealloc_J);
            return cb_Dealloc_J;
        }        

        /// <summary>
        /// The vcache argument reaches Dealloc unchanged; no lookup or check is done on it here.
        /// </summary>
        static void n_Dealloc_J (nint jnienv, nint native__this, long vcache)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.VThread> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.Dealloc (vcache);
        }
#pragma warning restore 0169

        [Register ("Dealloc", "(J)V", "GetDealloc_JHandler")]
        public virtual unsafe void Dealloc (long vcache)
        {
            var __args = stackalloc JniArgumentValue [1];
            __args [0] = new JniArgumentValue (vcache);
            _members.InstanceMethods.InvokeVirtualVoidMethod ("Dealloc.(J)V", this, __args);
        }

        static Delegate? cb_Draw_JLandroid_graphics_Canvas_IIIIIIII;
#pragma warning disable 0169
        static Delegate GetDraw_JLandroid_graphics_Canvas_IIIIIIIIHandler ()
        {
            if (cb_Draw_JLandroid_graphics_Canvas_IIIIIIII is null)
                cb_Draw_JLandroid_graphics_Canvas_IIIIIIII = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJLIIIIIIII_Z) n_Draw_JLandroid_graphics_Canvas_IIIIIIII);
            return cb_Draw_JLandroid_graphics_Canvas_IIIIIIII;
        }

        /// <summary>
        /// The canvas handle is wrapped without taking ownership, and the eight ints are forwarded
        /// in the same order, so the boolean Draw returns goes straight back to the Java caller.
        /// </summary>
        static bool n_Draw_JLandroid_graphics_Canvas_IIIIIIII (nint jnienv, nint native__this, long block, nint native_canvas, int src_left, int src_top, int src_right, int src_bottom, int dst_left, int dst_top, int dst_right, int dst_bottom)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.VThread> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var canvas = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_canvas, JniHandleOwnership.DoNotTransfer)!;
            bool __ret = __this.Draw (block, canvas, src_left, src_top, src_right, src_bottom, dst_left, dst_top, dst_right, dst_bottom);
            return __ret;
        }
#pragma warning restore 0169

        [Register ("Draw", "(JLandroid/graphics/Canvas;IIIIIIII)Z", "GetDraw_JLandroid_graphics_Canvas_IIIIIIIIHandler")]
        public virtual unsafe bool Draw (long block, global::Android.Graphics.Canvas? canvas, int src_left, int src_top, int src_right, int src_bottom, int dst_left, int dst_top, int dst_right, int dst_bottom)
        {
            try {
                // Slot order has to match the signature: block, canvas, then src
                // left/top/right/bottom, then dst left/top/right/bottom. For src (0,0,100,50) and
                // dst (10,10,110,60), slots 2–5 hold 0,0,100,50 and slots 6–9 hold 10,10,110,60;
                // swapping any two would shift every later rectangle edge.
                var __args = stackalloc JniArgumentValue [10];
                __args [0] = new JniArgumentValue (block);
                // A null canvas becomes a zero handle; how Java treats it is up to the Java
                // method.
                __args [1] = new JniArgumentValue (canvas is not null ? canvas.Handle : IntPtr.Zero);
                __args [2] = new JniArgumentValue (src_left);
                __args [3] = new JniArgumentValue (src_top);
                __args [4] = new JniArgumentValue (src_right);
                __args [5] = new JniArgumentValue (src_bottom);
                __args [6] = new JniArgumentValue (dst_left);
                __args [7] = new JniArgumentValue (dst_top);
                __args [8] = new JniArgumentValue (dst_right);
                __args [9] = new JniArgumentValue (dst_bottom);
                return _members.InstanceMethods.InvokeVirtualBooleanMethod ("Draw.(JLandroid/graphics/Canvas;IIIIIIII)Z", this, __args);
            } finally {
                // Keeps canvas alive until after the call returns, even when the call throws.
                GC.KeepAlive (canvas);
            }
        }

        static Delegate? cb_Render_J;
#pragma warning disable 0169
        static Delegate GetRender_JHandler ()
        {
            if (cb_Render_J is null)
                cb_Render_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJ_V) n_Render_J);
            return cb_Render_J;
        }        

        /// <summary>
        /// Same routing as n_Dealloc_J, ending in Render on the managed wrapper.
        /// </summary>
        static void n_Render_J (nint jnienv, nint native__this, long vcache)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.VThread> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.Render (vcache);
        }
#pragma warning restore 0169

        [Register ("Render", "(J)V", "GetRender_JHandler")]
        public virtual unsafe void Render (long vcache)
        {
            var __args = stackalloc JniArgumentValue [1];
            __args [0] = new JniArgumentValue (vcache);
            _members.InstanceMethods.InvokeVirtualVoidMethod ("Render.(J)V", this, __args);
        }

        static Delegate? cb_start_find_Lcom_lormevik_view_VFinder_;
#pragma warning disable 0169
        static Delegate GetStart_find_Lcom_lormevik_view_VFinder_Handler ()
        {
            if (cb_start_find_Lcom_lormevik_view_VFinder_ is null)
                cb_start_find_Lcom_lormevik_view_VFinder_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Start_find_Lcom_lormevik_view_VFinder_);
            return cb_start_find_Lcom_lormevik_view_VFinder_;
        }

        static void n_Start_find_Lcom_lormevik_view_VFinder_ (nint jnienv, nint native__this, nint native_finder)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.VThread> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The finder is wrapped without taking its reference; the Java side keeps ownership of
            // the object.
            var finder = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.VFinder> (native_finder, JniHandleOwnership.DoNotTransfer)!;
            __this.Start_find (finder);
        }
#pragma warning restore 0169

        /// <summary>
        /// The Java name is lowercase start_find while the C# name is Start_find; the Register
        /// string, not the C# name, is what binds the two.
        /// </summary>
        [Register ("start_find", "(Lcom/lormevik/view/VFinder;)V", "GetStart_find_Lcom_lormevik_view_VFinder_Handler")]
        protected virtual unsafe void Start_find (global::Com.Lormevik.View.VFinder? finder)
        {
            try {
                var __args = stackalloc JniArgumentValue [1];
                // The cast to Java.Lang.Object is what gives access to the handle; a null finder
                // is sent as zero.
                __args [0] = new JniArgumentValue (finder is null ? IntPtr.Zero : ((Java.Lang.Object) finder).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("start_find.(Lcom/lormevik/view/VFinder;)V", this, __args);
            } finally {
                GC.KeepAlive (finder);
            }
        }

        static Delegate? cb_wait_pending;
#pragma warning disable 0169
        static Delegate GetWait_pendingHandler ()
        {
            if (cb_wait_pending is null)
                cb_wait_pending = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Wait_pending);
            return cb_wait_pending;
        }

        /// <summary>
        /// Takes no arguments beyond the environment and the object handle, matching the ()V
        /// signature.
        /// </summary>
        static void n_Wait_pending (nint jnienv, nint native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.VThread> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.Wait_pending ();
        }
#pragma warning restore 0169

        [Register ("wait_pending", "()V", "GetWait_pendingHandler")]
        protected virtual unsafe void Wait_pending ()
        {
            // Null is passed for the argument block because the Java method takes no parameters.
            _members.InstanceMethods.InvokeVirtualVoidMethod ("wait_pending.()V", this, null);
        }

    }
}
