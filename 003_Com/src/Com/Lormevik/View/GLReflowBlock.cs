/*
 * Wraps the Java class com/lormevik/view/GLReflowBlock so managed code can build one from a Page
 * and four ints, and call its render, range-test, draw, close and destroy methods through JNI.
 * Each bound method packs its arguments into a stack-allocated JniArgumentValue array and calls
 * the Java method by a name-and-signature key through the shared _members table. Each overridable
 * method also has a connector (its Get...Handler method) and an n_ callback. These let a Java call
 * on an instance of an overriding managed subclass reach the managed override. Apart from the Java
 * handle, the class holds only these cached connector delegates.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View {
	/// <summary>
	/// Binds the existing Java class com/lormevik/view/GLReflowBlock. DoNotGenerateAcw means no
	/// Java wrapper class is generated for this type.
	/// </summary>
	[global::Android.Runtime.Register("com/lormevik/view/GLReflowBlock", DoNotGenerateAcw=true)]
	public class GLReflowBlock : global::Java.Lang.Object {
		/// <summary>
		/// Connector delegates, one per overridable Java method. Each is built by its Get...Handler
		/// method on the first request and reused after that.
		/// </summary>
		static global::System.Delegate? cb_destroy;
		static global::System.Delegate? cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_;
		static global::System.Delegate? cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_III;
		static global::System.Delegate? cb_gl_in_range_II;
		static global::System.Delegate? cb_render;
		static global::System.Delegate? cb_render_cancel;
		static global::System.Delegate? cb_render_start;
		/// <summary>
		/// JNI class handle of com/lormevik/view/GLReflowBlock, read from the peer members; new
		/// hides the base member with the same name.
		/// </summary>
		internal static new nint class_ref {
			get => _members.JniPeerType.PeerReference.Handle;
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get => _members;
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override nint ThresholdClass {
			// Together with ThresholdType, tells the base class which Java class and managed type
			// this binding stands for. This lets calls on managed subclasses be told apart from
			// calls on this exact type.
			get => _members.JniPeerType.PeerReference.Handle;
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get => _members.ManagedPeerType;
		}

		/// <summary>
		/// Used by the runtime to wrap a Java reference that already exists; transfer says whether
		/// this wrapper takes over that reference.
		/// </summary>
		protected GLReflowBlock (nint javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Looks up the Java class and its method IDs by the key strings passed to it, and keeps
		/// them for reuse; one instance is shared by every GLReflowBlock.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/lormevik/view/GLReflowBlock", typeof (GLReflowBlock));

		[global::Android.Runtime.Register (".ctor", "(Lcom/lormevik/pdf/Page;IIII)V", "")]
		public unsafe GLReflowBlock (global::Com.Lormevik.Pdf.Page? page, int y, int w, int h, int gap) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already attached to this managed peer, so a
			// second Java object must not be created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [5];
				// A null page reaches Java as a null reference.
				__args [0] = new JniArgumentValue ((page == null) ? IntPtr.Zero : ((global::Java.Lang.Object) page).Handle);
				__args [1] = new JniArgumentValue (y);
				__args [2] = new JniArgumentValue (w);
				__args [3] = new JniArgumentValue (h);
				__args [4] = new JniArgumentValue (gap);
				// StartCreateInstance allocates the Java object for GetType(), which may be a
				// managed subclass. SetHandle then takes ownership of the returned local
				// reference, and only after that does FinishCreateInstance run the (Page, int,
				// int, int, int) constructor. The managed peer is therefore already bound when the
				// Java constructor runs.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/lormevik/pdf/Page;IIII)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/lormevik/pdf/Page;IIII)V", this, __args);
			} finally {
				// Keeps page reachable until the constructor call returns, because __args holds
				// only its raw handle.
				global::System.GC.KeepAlive (page);
			}
		}

		[global::Android.Runtime.Register ("create_buf", "([B)Ljava/nio/ByteBuffer;", "")]
		protected static unsafe global::Java.Nio.ByteBuffer? Create_buf (byte[]? val)
		{
			// Copies val into a new Java byte[] held as a local reference; Java works on that
			// copy.
			IntPtr native_val = global::Android.Runtime.JNIEnv.NewArray (val);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_val);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("create_buf.([B)Ljava/nio/ByteBuffer;", __args);
				// The local reference to the returned ByteBuffer is handed to the wrapper with
				// TransferLocalRef, so the wrapper owns it from here on.
				return global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				if (val != null) {
					// After the call, any writes Java made to the array are copied back into val,
					// and only then is the local reference deleted. Both steps are skipped when
					// val is null.
					global::Android.Runtime.JNIEnv.CopyArray (native_val, val);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_val);
				}
				global::System.GC.KeepAlive (val);
			}
		}

		[global::Android.Runtime.Register ("create_buf", "([I)Ljava/nio/IntBuffer;", "")]
		protected static unsafe global::Java.Nio.IntBuffer? Create_buf (int[]? val)
		{
			// Same flow as the byte[] overload, for int[] and IntBuffer: copy in, call create_buf,
			// wrap the result, copy back, delete the local reference.
			IntPtr native_val = global::Android.Runtime.JNIEnv.NewArray (val);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_val);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("create_buf.([I)Ljava/nio/IntBuffer;", __args);
				return global::Java.Lang.Object.GetObject<global::Java.Nio.IntBuffer> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				if (val != null) {
					global::Android.Runtime.JNIEnv.CopyArray (native_val, val);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_val);
				}
				global::System.GC.KeepAlive (val);
			}
		}

		static Delegate GetDestroyHandler ()
		{
			// The _JniMarshal_PP_V cast fixes the native shape: environment pointer, this pointer,
			// no arguments, void result.
			if (cb_destroy == null)
				cb_destroy = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Destroy);
			return cb_destroy;
		}

		static void n_Destroy (IntPtr jnienv, IntPtr native__this)
		{
			// Runs when Java calls destroy on an instance whose managed class overrides Destroy.
			// It finds the existing managed peer without taking over the reference, then calls the
			// override.
			global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Destroy ();
		}

		[global::Android.Runtime.Register ("destroy", "()V", "GetDestroyHandler")]
		public virtual unsafe void Destroy ()
		{
			// Calls Java destroy() by the key "destroy.()V"; there are no arguments, so null is
			// passed for the argument array.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("destroy.()V", this, null);
		}

		static Delegate GetGl_close_Ljavax_microedition_khronos_opengles_GL10_Handler ()
		{
			if (cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_ == null)
				cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_);
			return cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_;
		}

		static void n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10)
		{
			global::Com.Lormevik.View.GLReflowBlock __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The GL10 argument is wrapped without taking its reference and may be null.
			global::Javax.Microedition.Khronos.Opengles.IGL10? gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, JniHandleOwnership.DoNotTransfer);
			__this.Gl_close (gl10);
		}

		[global::Android.Runtime.Register ("gl_close", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_close_Ljavax_microedition_khronos_opengles_GL10_Handler")]
		public virtual unsafe void Gl_close (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("gl_close.(Ljavax/microedition/khronos/opengles/GL10;)V", this, __args);
			} finally {
				// Keeps gl10 alive until Java has used the handle stored in __args.
				global::System.GC.KeepAlive (gl10);
			}
		}

		static Delegate GetGl_draw_Ljavax_microedition_khronos_opengles_GL10_IIIHandler ()
		{
			if (cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_III == null)
				cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_III = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIII_V) n_Gl_draw_Ljavax_microedition_khronos_opengles_GL10_III);
			return cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_III;
		}

		/// <summary>
		/// The three ints from Java are passed to Gl_draw unchanged and in the same order.
		/// </summary>
		static void n_Gl_draw_Ljavax_microedition_khronos_opengles_GL10_III (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10, int def_text, int vy, int vh)
		{
			global::Com.Lormevik.View.GLReflowBlock __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Javax.Microedition.Khronos.Opengles.IGL10? gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, JniHandleOwnership.DoNotTransfer);
			__this.Gl_draw (gl10, def_text, vy, vh);
		}

		[global::Android.Runtime.Register ("gl_draw", "(Ljavax/microedition/khronos/opengles/GL10;III)V", "GetGl_draw_Ljavax_microedition_khronos_opengles_GL10_IIIHandler")]
		public virtual unsafe void Gl_draw (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10, int def_text, int vy, int vh)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				// Slots must follow the signature order (GL10, int, int, int): gl10, def_text, vy,
				// vh.
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new JniArgumentValue (def_text);
				__args [2] = new JniArgumentValue (vy);
				__args [3] = new JniArgumentValue (vh);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("gl_draw.(Ljavax/microedition/khronos/opengles/GL10;III)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (gl10);
			}
		}

		static Delegate GetGl_in_range_IIHandler ()
		{
			if (cb_gl_in_range_II == null)
				cb_gl_in_range_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_Z) n_Gl_in_range_II);
			return cb_gl_in_range_II;
		}

		static bool n_Gl_in_range_II (IntPtr jnienv, IntPtr native__this, int y, int h)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Gl_in_range (y, h);
		}

		[global::Android.Runtime.Register ("gl_in_range", "(II)Z", "GetGl_in_range_IIHandler")]
		public virtual unsafe bool Gl_in_range (int y, int h)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (y);
			__args [1] = new JniArgumentValue (h);
			// Returns the result of Java gl_in_range(int, int) for y and h; nothing is checked on
			// the managed side.
			return _members.InstanceMethods.InvokeVirtualBooleanMethod ("gl_in_range.(II)Z", this, __args);
		}

		static Delegate GetRenderHandler ()
		{
			// render, render_cancel and render_start all have the shape ()Z, so each uses
			// _JniMarshal_PP_Z here and InvokeVirtualBooleanMethod in its bound method.
			if (cb_render == null)
				cb_render = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_Render);
			return cb_render;
		}

		static bool n_Render (IntPtr jnienv, IntPtr native__this)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Render ();
		}

		[global::Android.Runtime.Register ("render", "()Z", "GetRenderHandler")]
		public virtual unsafe bool Render ()
		{
			return _members.InstanceMethods.InvokeVirtualBooleanMethod ("render.()Z", this, null);
		}

		static Delegate GetRender_cancelHandler ()
		{
			if (cb_render_cancel == null)
				cb_render_cancel = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_Render_cancel);
			return cb_render_cancel;
		}

		static bool n_Render_cancel (IntPtr jnienv, IntPtr native__this)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Render_cancel ();
		}

		[global::Android.Runtime.Register ("render_cancel", "()Z", "GetRender_cancelHandler")]
		public virtual unsafe bool Render_cancel ()
		{
			// Returns the boolean from Java render_cancel() unchanged.
			return _members.InstanceMethods.InvokeVirtualBooleanMethod ("render_cancel.()Z", this, null);
		}

		static Delegate GetRender_startHandler ()
		{
			if (cb_render_start == null)
				cb_render_start = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_Render_start);
			return cb_render_start;
		}

		static bool n_Render_start (IntPtr jnienv, IntPtr native__this)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowBlock> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Render_start ();
		}

		[global::Android.Runtime.Register ("render_start", "()Z", "GetRender_startHandler")]
		public virtual unsafe bool Render_start ()
		{
			// Returns the boolean from Java render_start() unchanged.
			return _members.InstanceMethods.InvokeVirtualBooleanMethod ("render_start.()Z", this, null);
		}

	}
}
