/*
 * Wraps the Java class com/lormevik/view/GLReflowCanvas, built from a Document, a page number, a
 * float scale and three ints. It gives managed code the canvas size and its GL draw, close and
 * destroy calls through JNI. Calls follow one path: arguments go into a stack array, and _members
 * finds the Java method by its name-and-signature key. Each overridable member also has a cached
 * connector delegate and an n_ callback, so a Java call can reach a managed override. Java
 * getHeight and getWidth appear as the read-only properties Height and Width, and the draw and
 * close calls also pass a GLThread.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View {
	/// <summary>
	/// Binds the existing Java class com/lormevik/view/GLReflowCanvas. No Java wrapper class is
	/// generated for this type.
	/// </summary>
	[global::Android.Runtime.Register ("com/lormevik/view/GLReflowCanvas", DoNotGenerateAcw=true)]
	public class GLReflowCanvas : global::Java.Lang.Object {
		/// <summary>
		/// Connector delegates, built lazily by the matching Get...Handler method and reused for
		/// every later request.
		/// </summary>
		static global::System.Delegate? cb_getHeight;
		static global::System.Delegate? cb_getWidth;
		static global::System.Delegate? cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_;
		static global::System.Delegate? cb_gl_destroy;
		static global::System.Delegate? cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_III;
		/// <summary>
		/// JNI class handle of com/lormevik/view/GLReflowCanvas; new hides the base member with the
		/// same name.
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
			// With ThresholdType, names the Java class and managed type this binding covers, so
			// calls from managed subclasses can be told apart from calls on this exact type.
			get => _members.JniPeerType.PeerReference.Handle;
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get => _members.ManagedPeerType;
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java reference; transfer says whether this
		/// wrapper takes ownership of it.
		/// </summary>
		protected GLReflowCanvas (nint javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Shared lookup of the Java class and of method IDs by their key strings.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/lormevik/view/GLReflowCanvas", typeof (GLReflowCanvas));

		[global::Android.Runtime.Register (".ctor", "(Lcom/lormevik/pdf/Document;IFIII)V", "")]
		public unsafe GLReflowCanvas (global::Com.Lormevik.Pdf.Document? doc, int pageno, float scale, int w, int cell_h, int gap) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means a Java object is attached, so no second one is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue ((doc == null) ? IntPtr.Zero : ((global::Java.Lang.Object) doc).Handle);
				__args [1] = new JniArgumentValue (pageno);
				// scale is the one float argument and matches the F in the signature
				// "(Lcom/lormevik/pdf/Document;IFIII)V"; the other five slots must stay in the
				// order doc, pageno, w, cell_h, gap.
				__args [2] = new JniArgumentValue (scale);
				__args [3] = new JniArgumentValue (w);
				__args [4] = new JniArgumentValue (cell_h);
				__args [5] = new JniArgumentValue (gap);
				// The Java object is allocated for GetType() and bound with SetHandle before
				// FinishCreateInstance runs the Java constructor.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/lormevik/pdf/Document;IFIII)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/lormevik/pdf/Document;IFIII)V", this, __args);
			} finally {
				// doc must stay reachable until the constructor returns, because __args holds only
				// its raw handle.
				global::System.GC.KeepAlive (doc);
			}
		}

		static Delegate GetGetHeightHandler ()
		{
			if (cb_getHeight == null)
				cb_getHeight = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHeight);
			return cb_getHeight;
		}

		static int n_GetHeight (IntPtr jnienv, IntPtr native__this)
		{
			// Runs when Java calls getHeight on a managed subclass; it reads the managed Height
			// property, which the subclass may override.
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowCanvas> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Height;
		}

		public virtual unsafe int Height {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLReflowCanvas']/method[@name='getHeight' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getHeight", "()I", "GetGetHeightHandler")]
			get {
				// Reads the value from Java getHeight(); nothing is cached, so each read makes a
				// JNI call.
				return _members.InstanceMethods.InvokeVirtualInt32Method ("getHeight.()I", this, null);
			}
		}

		static Delegate GetGetWidthHandler ()
		{
			if (cb_getWidth == null)
				cb_getWidth = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetWidth);
			return cb_getWidth;
		}

		static int n_GetWidth (IntPtr jnienv, IntPtr native__this)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowCanvas> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Width;
		}

		public virtual unsafe int Width {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLReflowCanvas']/method[@name='getWidth' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getWidth", "()I", "GetGetWidthHandler")]
			get {
				// Like Height, each read calls Java getWidth() again.
				return _members.InstanceMethods.InvokeVirtualInt32Method ("getWidth.()I", this, null);
			}
		}

		static Delegate GetGl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_Handler ()
		{
			if (cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_ == null)
				cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_);
			return cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_;
		}

		static void n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_ (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10, IntPtr native_thread)
		{
			global::Com.Lormevik.View.GLReflowCanvas __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowCanvas> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Javax.Microedition.Khronos.Opengles.IGL10? gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, JniHandleOwnership.DoNotTransfer);
			// Both object arguments are wrapped without taking ownership, and either is null when
			// Java passed null.
			global::Com.Lormevik.View.GLThread? thread = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLThread> (native_thread, JniHandleOwnership.DoNotTransfer);
			__this.Gl_close (gl10, thread);
		}

		[global::Android.Runtime.Register ("gl_close", "(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;)V", "GetGl_close_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_Handler")]
		public virtual unsafe void Gl_close (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10, global::Com.Lormevik.View.GLThread? thread)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				// Slot order must match the signature: the GL10 handle first, then the GLThread
				// handle.
				__args [1] = new JniArgumentValue ((thread == null) ? IntPtr.Zero : ((global::Java.Lang.Object) thread).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("gl_close.(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (gl10);
				// Both wrappers stay reachable until the Java call returns, because only their raw
				// handles are in __args.
				global::System.GC.KeepAlive (thread);
			}
		}

		static Delegate GetGl_destroyHandler ()
		{
			if (cb_gl_destroy == null)
				cb_gl_destroy = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Gl_destroy);
			return cb_gl_destroy;
		}

		static void n_Gl_destroy (IntPtr jnienv, IntPtr native__this)
		{
			// Finds the managed peer without taking over the reference, then calls the managed
			// Gl_destroy, which may be an override.
			global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowCanvas> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Gl_destroy ();
		}

		[global::Android.Runtime.Register ("gl_destroy", "()V", "GetGl_destroyHandler")]
		public virtual unsafe void Gl_destroy ()
		{
			// Calls Java gl_destroy() with no arguments.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("gl_destroy.()V", this, null);
		}

		static Delegate GetGl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_IIIHandler ()
		{
			if (cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_III == null)
				cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_III = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLIII_V) n_Gl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_III);
			return cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_III;
		}

		static void n_Gl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_III (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10, IntPtr native_thread, int def_text, int vy, int vh)
		{
			global::Com.Lormevik.View.GLReflowCanvas __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowCanvas> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Javax.Microedition.Khronos.Opengles.IGL10? gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, JniHandleOwnership.DoNotTransfer);
			// Converts the two object handles to wrappers; the three ints are passed to Gl_draw
			// unchanged.
			global::Com.Lormevik.View.GLThread? thread = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLThread> (native_thread, JniHandleOwnership.DoNotTransfer);
			__this.Gl_draw (gl10, thread, def_text, vy, vh);
		}

		[global::Android.Runtime.Register ("gl_draw", "(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;III)V", "GetGl_draw_Ljavax_microedition_khronos_opengles_GL10_Lcom_lormevik_view_GLThread_IIIHandler")]
		public virtual unsafe void Gl_draw (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10, global::Com.Lormevik.View.GLThread? thread, int def_text, int vy, int vh)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [5];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				// A null thread reaches Java as a null reference, just like a null gl10.
				__args [1] = new JniArgumentValue ((thread == null) ? IntPtr.Zero : ((global::Java.Lang.Object) thread).Handle);
				__args [2] = new JniArgumentValue (def_text);
				__args [3] = new JniArgumentValue (vy);
				__args [4] = new JniArgumentValue (vh);
				// Slots follow the signature order (GL10, GLThread, int, int, int): gl10, thread,
				// def_text, vy, vh.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("gl_draw.(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;III)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (gl10);
				global::System.GC.KeepAlive (thread);
			}
		}

	}
}
