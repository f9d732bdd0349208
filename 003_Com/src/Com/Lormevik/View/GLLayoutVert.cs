/*
 * Wraps the Java class com/lormevik/view/GLLayoutVert, a GLLayout subclass, so C# code can
 * construct it and call its methods through JNI. Each call packs its arguments into a
 * stack-allocated JniArgumentValue buffer and passes them, with a "name.signature" key, to the
 * shared _members table, which resolves and invokes the Java method. Gl_layout and VGetPage also
 * work in the other direction. Each has a delegate, built once, that Java invokes; the delegate
 * finds the managed object and calls the C# method on it, so a C# subclass override is reached
 * from Java too.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View {


	/// <summary>
	/// <para>GLLayoutVert is the implement for vertical layout.</para>
	/// </summary>
	/// <java-name>
	/// com/lormevik/view/GLLayoutVert
	/// </java-name>
	[global::Android.Runtime.Register ("com/lormevik/view/GLLayoutVert", DoNotGenerateAcw=true)]
	public class GLLayoutVert : global::Com.Lormevik.View.GLLayout {

		/// <summary>
		/// ALIGN_CENTER is mirrored as a C# const, so its value is compiled into callers and
		/// reading it never crosses JNI. A changed Java value is only picked up by rebuilding.
		/// </summary>
		[Register ("ALIGN_CENTER")]
		public const int AlignCenter = (int) 0;

		[Register ("ALIGN_LEFT")]
		public const int AlignLeft = (int) 1;

		[Register ("ALIGN_RIGHT")]
		public const int AlignRight = (int) 2;

		/// <summary>
		/// Lookup table for this class, keyed by the JNI class name and the managed type. It
		/// resolves and caches the Java constructor and method IDs that every call below requests
		/// by its __id string.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLLayoutVert", typeof (GLLayoutVert));

		/// <summary>
		/// Hides the base class_ref, so asking this type for its Java class yields GLLayoutVert
		/// rather than GLLayout.
		/// </summary>
		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Hands _members to the runtime for this type's member lookups. The attributes keep it out
		/// of debugger views and editor completion.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType override the base so the runtime sees GLLayoutVert, not
		/// GLLayout, as the bound Java class and managed type.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected GLLayoutVert (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayoutVert']/constructor[@name='GLLayoutVert' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='int'] and parameter[3][@type='boolean']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;IZ)V", "")]
		public unsafe GLLayoutVert (global::Android.Content.Context? context, int align, bool same_width)
			: base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Landroid/content/Context;IZ)V";

			// A non-zero Handle means a Java peer is already attached to this object, so no second
			// Java object is built.
			if (Handle != IntPtr.Zero)
				return;

			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = new global::Java.Interop.JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue (align);
				__args [2] = new global::Java.Interop.JniArgumentValue (same_width);
				// Creation takes two phases. StartCreateInstance builds the Java object for the
				// runtime type, including a C# subclass. SetHandle then takes over its local
				// reference. Only after that can FinishCreateInstance, which is given this,
				// complete construction.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps the context wrapper reachable until the Java constructor returns, so its
				// handle stays valid while Java reads it.
				GC.KeepAlive (context);
			}
		}

		/// <summary>
		/// Cached delegate for Java calls to gl_layout(FZ)V. GetGl_layout_FZHandler, the name given
		/// in the Register attribute below, builds it on first request and returns the same
		/// instance afterwards.
		/// </summary>
		static Delegate? cb_gl_layout_FZ;
		

		static Delegate GetGl_layout_FZHandler ()
		{
			if (cb_gl_layout_FZ == null)
				cb_gl_layout_FZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFZ_V) n_Gl_layout_FZ);
			return cb_gl_layout_FZ;
		}

		static void n_Gl_layout_FZ (IntPtr jnienv, IntPtr native__this, float scale, bool zoom)
		{
			// Java passes its own object reference. DoNotTransfer maps it to the C# wrapper
			// without taking ownership, and the call then reaches Gl_layout, which may be a C#
			// override.
			global::Com.Lormevik.View.GLLayoutVert? __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayoutVert> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_layout (scale, zoom);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayoutVert']/method[@name='gl_layout' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='boolean']]"
		[global::Android.Runtime.Register ("gl_layout", "(FZ)V", "GetGl_layout_FZHandler")]
		public unsafe override void Gl_layout (float scale, bool zoom)
		{
			// The key is the method name plus its JNI signature: (FZ)V means a float and a boolean
			// in, void out.
			const string __id = "gl_layout.(FZ)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (scale);
				__args [1] = new global::Java.Interop.JniArgumentValue (zoom);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		static Delegate? cb_vGetPage_II;
		

		static Delegate GetVGetPage_IIHandler ()
		{
			if (cb_vGetPage_II == null)
				cb_vGetPage_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_I) n_VGetPage_II);
			return cb_vGetPage_II;
		}

		static int n_VGetPage_II (IntPtr jnienv, IntPtr native__this, int vx, int vy)
		{
			global::Com.Lormevik.View.GLLayoutVert? __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayoutVert> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.VGetPage (vx, vy);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayoutVert']/method[@name='vGetPage' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("vGetPage", "(II)I", "GetVGetPage_IIHandler")]
		public unsafe override int VGetPage (int vx, int vy)
		{
			const string __id = "vGetPage.(II)I";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (vx);
				__args [1] = new global::Java.Interop.JniArgumentValue (vy);
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
				return __rm;
			} finally {
			}
		}
	}
}
