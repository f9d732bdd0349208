/*
 * Exposes a Java layout class to C# through JNI. Each Java method gets a C# method that packs its
 * arguments into a stack buffer and calls Java through the shared _members table. Most also get a
 * static n_ callback and a cached delegate, so Java can call back into a C# subclass that
 * overrides them. Field properties read and write the Java object's fields on every access and
 * keep no copy on the managed side. The nested listener has two C# sides: an invoker that calls a
 * Java-implemented listener through cached method IDs, and an implementor, a Java object that
 * turns the three callbacks into C# handler calls. GLLayout is abstract, so a subclass must
 * implement Gl_layout and the two-int VGetPage, which Java reaches through their n_ callbacks.
 */
using System;
using Android.Runtime;
using Java.Interop;

#pragma warning disable 1591

namespace Com.Lormevik.View {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']"
	[global::Android.Runtime.Register ("com/lormevik/view/GLLayout", DoNotGenerateAcw=true)]
	public abstract class GLLayout : global::Java.Lang.Object {

		// Metadata.xml XPath class reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout.GLListener']"
		[global::Android.Runtime.Register ("com/lormevik/view/GLLayout$GLListener", DoNotGenerateAcw=true)]
		internal class IGLListenerInvoker : global::Java.Lang.Object, IGLListener {
			/// <summary>
			/// Lookup table for the Java listener interface. This nested declaration hides
			/// GLLayout's own _members, so the invoker's members resolve against the interface
			/// type. The invoker wraps a Java object that implements the listener and forwards each
			/// interface call to it over JNI.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLLayout$GLListener", typeof (IGLListenerInvoker));

			/// <summary>
			/// Handle of the Java interface class. Within this code it is read only by Validate, to
			/// test an incoming object's type.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// Returning the interface table makes the base Java.Lang.Object resolve the invoker's
			/// members against the listener type, not against GLLayout.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Global reference to the wrapped object's own runtime class, taken in the
			/// constructor. Method IDs are looked up on it, and Dispose releases it. IntPtr.Zero
			/// means nothing is held.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed peer already registered for the handle, or a new wrapper if
			/// there is none. transfer says whether the caller's JNI reference is handed over to
			/// that wrapper.
			/// </summary>
			public static Com.Lormevik.View.GLLayout.IGLListener GetObject (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout.IGLListener> (handle, transfer);
			}

			/// <summary>
			/// Runs inside the base constructor call, before the handle is taken. A Java object
			/// that does not implement the listener interface is rejected with an
			/// InvalidCastException that names its actual class, so no wrapper is ever built around
			/// it.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.lormevik.view.GLLayout.GLListener"));
				return handle;
			}

			/// <summary>
			/// The global class reference is deleted before the base releases the object handle.
			/// The field is zeroed so that a second Dispose does not delete the same reference
			/// twice.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Gives the base the object's runtime class, taken in the constructor, rather than the
			/// interface class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return this.class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// GetObjectClass returns a local reference that is valid only in the current native
			/// frame. It is promoted to a global reference that lasts as long as the invoker, and
			/// the local one is deleted at once.
			/// </summary>
			public IGLListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// The delegate is built on first request and then reused. The interface's Register
			/// attribute names GetOnBlockRendered_IHandler, which binds the Java method to
			/// n_OnBlockRendered_I.
			/// </summary>
			static Delegate? cb_OnBlockRendered_I;
			static Delegate GetOnBlockRendered_IHandler ()
			{
				if (cb_OnBlockRendered_I == null)
					cb_OnBlockRendered_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnBlockRendered_I);
				return cb_OnBlockRendered_I;
			}

			/// <summary>
			/// Entry point that Java calls. native__this is mapped to its managed peer without
			/// taking ownership, because the reference belongs to the caller's frame. The int is
			/// forwarded unchanged.
			/// </summary>
			static void n_OnBlockRendered_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout.IGLListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!.OnBlockRendered (p0);
			}

			/// <summary>
			/// Method ID cached per invoker on the first call; zero means it has not been looked up
			/// yet. The lookup uses signature (I)V: one int in, nothing returned.
			/// </summary>
			IntPtr id_OnBlockRendered_I;
			public unsafe void OnBlockRendered (int p0)
			{
				if (id_OnBlockRendered_I == IntPtr.Zero)
					id_OnBlockRendered_I = JNIEnv.GetMethodID (class_ref, "OnBlockRendered", "(I)V");
				// The single argument goes into a one-slot stack buffer that lives only for this
				// call, so no heap allocation is made.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnBlockRendered_I, __args);
			}

			/// <summary>
			/// Same lazy pattern as the OnBlockRendered delegate, here for the (Z)V boolean
			/// callback.
			/// </summary>
			static Delegate? cb_OnFound_Z;
			static Delegate GetOnFound_ZHandler ()
			{
				if (cb_OnFound_Z == null)
					cb_OnFound_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_OnFound_Z);
				return cb_OnFound_Z;
			}

			/// <summary>
			/// Java's boolean arrives through the marshal delegate and is forwarded to the managed
			/// listener as a C# bool.
			/// </summary>
			static void n_OnFound_Z (IntPtr jnienv, IntPtr native__this, bool p0)
			{
				global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout.IGLListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!.OnFound (p0);
			}

			/// <summary>
			/// Looked up on class_ref with signature (Z)V on the first call, then reused by every
			/// later call on this invoker.
			/// </summary>
			IntPtr id_OnFound_Z;
			public unsafe void OnFound (bool p0)
			{
				if (id_OnFound_Z == IntPtr.Zero)
					id_OnFound_Z = JNIEnv.GetMethodID (class_ref, "OnFound", "(Z)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnFound_Z, __args);
			}

			/// <summary>
			/// Delegate for the no-argument redraw callback, created once and shared by all
			/// invokers.
			/// </summary>
			static Delegate? cb_OnRedraw;
			static Delegate GetOnRedrawHandler ()
			{
				if (cb_OnRedraw == null)
					cb_OnRedraw = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnRedraw);
				return cb_OnRedraw;
			}

			/// <summary>
			/// No arguments to convert. Only the peer lookup happens before the call is forwarded.
			/// </summary>
			static void n_OnRedraw (IntPtr jnienv, IntPtr native__this)
			{
				global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout.IGLListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!.OnRedraw ();
			}

			/// <summary>
			/// Cached per instance, like the other method IDs, against the runtime class held in
			/// class_ref.
			/// </summary>
			IntPtr id_OnRedraw;
			public unsafe void OnRedraw ()
			{
				if (id_OnRedraw == IntPtr.Zero)
					id_OnRedraw = JNIEnv.GetMethodID (class_ref, "OnRedraw", "()V");
				// With no arguments there is no buffer. Only the object handle and the method ID
				// are passed.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnRedraw);
			}

		}

		/// <summary>
		/// Carries OnBlockRendered's int from the Java callback to C# handlers, through the
		/// implementor.
		/// </summary>
		public class BlockRenderedEventArgs : global::System.EventArgs {

			public BlockRenderedEventArgs (int p0)
			{
				this.p0 = p0;
			}

			/// <summary>
			/// Set once in the constructor and exposed read-only through P0.
			/// </summary>
			int p0;
			public int P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Carries OnFound's boolean to C# handlers, in the same way BlockRenderedEventArgs carries
		/// the int.
		/// </summary>
		public class FoundEventArgs : global::System.EventArgs {

			public FoundEventArgs (bool p0)
			{
				this.p0 = p0;
			}

			/// <summary>
			/// Stored once and never changed after construction.
			/// </summary>
			bool p0;
			public bool P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// A Java-side listener object whose three callbacks each call a C# handler. The Register
		/// name gives the Java class the runtime instantiates, so plain C# delegates can be handed
		/// to Java wherever the listener interface is expected.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/lormevik/view/GLLayout_GLListenerImplementor")]
		internal sealed class IGLListenerImplementor : global::Java.Lang.Object, IGLListener {
			/// <summary>
			/// Passed as the sender to every handler; fixed at construction.
			/// </summary>
			object sender;

			/// <summary>
			/// StartCreateInstance makes the Java instance of the registered class, and the base
			/// takes ownership of its local reference. FinishCreateInstance then runs the
			/// no-argument Java constructor, after the managed peer exists.
			/// </summary>
			public IGLListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/lormevik/view/GLLayout_GLListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				// Runs the Java constructor only after the base has bound this managed object to
				// the new handle.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Interop.IJavaPeerable) this).PeerReference.Handle, "()V");
				this.sender = sender;
			}

			/// <summary>
			/// Public delegate fields rather than events. Each one is null until a handler is
			/// assigned, and the callbacks treat null as nobody listening.
			/// </summary>
			public global::System.EventHandler<Com.Lormevik.View.GLLayout.BlockRenderedEventArgs>? OnBlockRenderedHandler;
			public global::System.EventHandler<Com.Lormevik.View.GLLayout.FoundEventArgs>? OnFoundHandler;
			public global::System.EventHandler? OnRedrawHandler;

			public void OnBlockRendered (int p0)
			{
				// Copying the field into a local before the null test means a handler cleared on
				// another thread between the test and the call cannot lead to a call through null.
				global::System.EventHandler<Com.Lormevik.View.GLLayout.BlockRenderedEventArgs>? handler = OnBlockRenderedHandler;
				if (handler != null)
					handler (this.sender, new Com.Lormevik.View.GLLayout.BlockRenderedEventArgs (p0));
			}

			/// <summary>
			/// A FoundEventArgs is allocated only when a handler is present. With none set, the
			/// callback returns without doing anything.
			/// </summary>
			public void OnFound (bool p0)
			{
				global::System.EventHandler<Com.Lormevik.View.GLLayout.FoundEventArgs>? handler = OnFoundHandler;
				if (handler != null)
					handler (this.sender, new Com.Lormevik.View.GLLayout.FoundEventArgs (p0));
			}

			/// <summary>
			/// Java's redraw callback carries no data, so handlers receive a new, empty EventArgs.
			/// </summary>
			public void OnRedraw ()
			{
				global::System.EventHandler? handler = OnRedrawHandler;
				if (handler != null)
					handler (this.sender, new global::System.EventArgs ());
			}

			/// <summary>
			/// Returns true only when all three handler fields are null, meaning the implementor
			/// would deliver nothing. If any single handler is set, it returns false.
			/// </summary>
			internal static bool __IsEmpty (IGLListenerImplementor value)
			{
				return value.OnBlockRenderedHandler == null && value.OnFoundHandler == null && value.OnRedrawHandler == null;
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout.GLListener']"
		[global::Android.Runtime.Register ("com/lormevik/view/GLLayout$GLListener", "", "Com.Lormevik.View.GLLayout/IGLListenerInvoker")]
		public interface IGLListener : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout.GLListener']/method[@name='OnBlockRendered' and count(parameter)=1 and parameter[1][@type='int']]"
			[global::Android.Runtime.Register ("OnBlockRendered", "(I)V", "GetOnBlockRendered_IHandler:Com.Lormevik.View.GLLayout/IGLListenerInvoker, SelmeRia-Xamarin")]
			void OnBlockRendered (int p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout.GLListener']/method[@name='OnFound' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[global::Android.Runtime.Register ("OnFound", "(Z)V", "GetOnFound_ZHandler:Com.Lormevik.View.GLLayout/IGLListenerInvoker, SelmeRia-Xamarin")]
			void OnFound (bool p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout.GLListener']/method[@name='OnRedraw' and count(parameter)=0]"
			[global::Android.Runtime.Register ("OnRedraw", "()V", "GetOnRedrawHandler:Com.Lormevik.View.GLLayout/IGLListenerInvoker, SelmeRia-Xamarin")]
			void OnRedraw ();

		}

		/// <summary>
		/// Delegate cache for the Java-to-C# direction of gl_click. It stays null until the runtime
		/// asks for the handler named in the Register attribute.
		/// </summary>
		static Delegate? cb_gl_click_II;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_click' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("gl_click", "(II)I", "GetGl_click_IIHandler")]
		public virtual unsafe int Gl_click (int x, int y)
		{
			const string __id = "gl_click.(II)I";

			// Slots must follow the Java parameter order: x in slot 0, y in slot 1.
			var __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (x);
			__args [1] = new JniArgumentValue (y);
			// Virtual invocation. When this object's type is a C# subclass, the call goes
			// nonvirtually to GLLayout's Java method. A C# override that calls base.Gl_click
			// therefore reaches Java instead of looping back into itself.
			var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
			return __rm;
		}

		/// <summary>
		/// Built on first request and reused afterwards. The returned delegate becomes the native
		/// body of gl_click in the Java peer of a C# subclass.
		/// </summary>
		static Delegate GetGl_click_IIHandler ()
		{
			if (cb_gl_click_II == null)
				cb_gl_click_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_I) n_Gl_click_II);
			return cb_gl_click_II;
		}

		/// <summary>
		/// Java's call into a C# override. native__this is mapped back to its managed GLLayout,
		/// Gl_click runs virtually so the override executes, and its int is returned to Java.
		/// </summary>
		static int n_Gl_click_II (IntPtr jnienv, IntPtr native__this, int x, int y)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			int __result = __this.Gl_click (x, y);
			return __result;
		}

		/// <summary>
		/// Cache for the gl_close callback delegate; null until first requested.
		/// </summary>
		static Delegate? cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_close' and count(parameter)=1 and parameter[1][@type='javax.microedition.khronos.opengles.GL10']]"
		[global::Android.Runtime.Register ("gl_close", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_close_Ljavax_microedition_khronos_opengles_GL10_Handler")]
		public virtual unsafe void Gl_close (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10)
		{
			// The signature takes one GL10 object and returns nothing.
			const string __id = "gl_close.(Ljavax/microedition/khronos/opengles/GL10;)V";

			// The try/finally exists so that GC.KeepAlive runs on every path, including when the
			// Java call throws.
			try {
				var __args = stackalloc JniArgumentValue [1];
				// A null gl10 is sent as a null Java reference. Otherwise the wrapper's existing
				// handle is passed as is, without creating a new reference.
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the managed gl10 wrapper reachable until the Java call returns, so
				// collecting it cannot release the handle that was just passed.
				global::System.GC.KeepAlive (gl10);
			}
		}

		/// <summary>
		/// Lazily wraps n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_ in a delegate of the
		/// (object pointer) → void shape.
		/// </summary>
		static Delegate GetGl_close_Ljavax_microedition_khronos_opengles_GL10_Handler ()
		{
			if (cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_ == null)
				cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_);
			return cb_gl_close_Ljavax_microedition_khronos_opengles_GL10_;
		}

		/// <summary>
		/// gl10 is looked up without taking ownership, because Java's frame owns the reference. A
		/// null native_gl10 gives null, and that null is forwarded to the override.
		/// </summary>
		static void n_Gl_close_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_close (gl10);
		}

		/// <summary>
		/// Cache for the gl_down callback delegate.
		/// </summary>
		static Delegate? cb_gl_down_II;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_down' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("gl_down", "(II)V", "GetGl_down_IIHandler")]
		public virtual unsafe void Gl_down (int x, int y)
		{
			// (II)V: two ints in, in x then y order, and nothing returned.
			const string __id = "gl_down.(II)V";

			var __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (x);
			__args [1] = new JniArgumentValue (y);
			// Dispatches as described for Gl_click: virtual from outside, nonvirtual to Java when
			// reached through a subclass's base call.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Same lazy construction as the other two-int handlers, but with a void return shape.
		/// </summary>
		static Delegate GetGl_down_IIHandler ()
		{
			if (cb_gl_down_II == null)
				cb_gl_down_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_V) n_Gl_down_II);
			return cb_gl_down_II;
		}

		/// <summary>
		/// Forwards both ints to the virtual Gl_down, so a C# override sees Java's coordinates
		/// unchanged.
		/// </summary>
		static void n_Gl_down_II (IntPtr jnienv, IntPtr native__this, int x, int y)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_down (x, y);
		}

		/// <summary>
		/// Cache for the gl_draw callback delegate.
		/// </summary>
		static Delegate? cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_draw' and count(parameter)=1 and parameter[1][@type='javax.microedition.khronos.opengles.GL10']]"
		[global::Android.Runtime.Register ("gl_draw", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_draw_Ljavax_microedition_khronos_opengles_GL10_Handler")]
		public virtual unsafe void Gl_draw (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10)
		{
			// One GL10 parameter, void return: the same signature shape as gl_close, gl_reset and
			// the surface and zoom calls below.
			const string __id = "gl_draw.(Ljavax/microedition/khronos/opengles/GL10;)V";

			try {
				var __args = stackalloc JniArgumentValue [1];
				// The GL10 interface value is cast to Java.Lang.Object to reach its handle; null
				// maps to IntPtr.Zero.
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Holds gl10 alive until Java has finished with the handle.
				global::System.GC.KeepAlive (gl10);
			}
		}

		/// <summary>
		/// Creates the draw delegate once; later calls return the cached instance.
		/// </summary>
		static Delegate GetGl_draw_Ljavax_microedition_khronos_opengles_GL10_Handler ()
		{
			if (cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_ == null)
				cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_draw_Ljavax_microedition_khronos_opengles_GL10_);
			return cb_gl_draw_Ljavax_microedition_khronos_opengles_GL10_;
		}

		/// <summary>
		/// Resolves both the layout and the GL10 argument from Java references it does not own,
		/// then calls the virtual Gl_draw.
		/// </summary>
		static void n_Gl_draw_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_draw (gl10);
		}

		/// <summary>
		/// Cache for the eight-argument gl_fill_color callback.
		/// </summary>
		static Delegate? cb_gl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFF;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_fill_color' and count(parameter)=8 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='float'] and parameter[7][@type='float'] and parameter[8][@type='float']]"
		[global::Android.Runtime.Register ("gl_fill_color", "(Ljavax/microedition/khronos/opengles/GL10;IIIIFFF)V", "GetGl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFFHandler")]
		public virtual unsafe void Gl_fill_color (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10, int left, int top, int right, int bottom, float r, float g, float b)
		{
			// Signature order is a GL10, four ints for left, top, right and bottom, then three
			// floats for r, g and b. The eight slots below must follow that order.
			const string __id = "gl_fill_color.(Ljavax/microedition/khronos/opengles/GL10;IIIIFFF)V";

			try {
				// Worked example: Gl_fill_color(gl, 0, 0, 100, 50, 1f, 0f, 0f) fills slots 0 to 7
				// with gl's handle, 0, 0, 100, 50, 1, 0, 0.
				var __args = stackalloc JniArgumentValue [8];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new JniArgumentValue (left);
				__args [2] = new JniArgumentValue (top);
				__args [3] = new JniArgumentValue (right);
				__args [4] = new JniArgumentValue (bottom);
				// The colour components use the float overload, matching the F entries in the
				// signature.
				__args [5] = new JniArgumentValue (r);
				__args [6] = new JniArgumentValue (g);
				__args [7] = new JniArgumentValue (b);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// The finally keeps gl10 reachable for the whole Java call, whatever the outcome.
				global::System.GC.KeepAlive (gl10);
			}
		}

		/// <summary>
		/// Binds n_Gl_fill_color_… to the marshal shape of one object, four ints and three floats.
		/// </summary>
		static Delegate GetGl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFFHandler ()
		{
			if (cb_gl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFF == null)
				cb_gl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIIIIFFF_V) n_Gl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFF);
			return cb_gl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFF;
		}

		/// <summary>
		/// Java passes the eight values separately. Only the GL10 handle needs a peer lookup; the
		/// numbers are forwarded as they arrive.
		/// </summary>
		static void n_Gl_fill_color_Ljavax_microedition_khronos_opengles_GL10_IIIIFFF (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10, int left, int top, int right, int bottom, float r, float g, float b)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_fill_color (gl10, left, top, right, bottom, r, g, b);
		}

		/// <summary>
		/// Cache for the gl_fling callback delegate.
		/// </summary>
		static Delegate? cb_gl_fling_IIFFFF;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_fling' and count(parameter)=6 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='float'] and parameter[4][@type='float'] and parameter[5][@type='float'] and parameter[6][@type='float']]"
		[global::Android.Runtime.Register ("gl_fling", "(IIFFFF)Z", "GetGl_fling_IIFFFFHandler")]
		public virtual unsafe bool Gl_fling (int holdx, int holdy, float dx, float dy, float vx, float vy)
		{
			// (IIFFFF)Z: two ints, four floats, and a boolean result.
			const string __id = "gl_fling.(IIFFFF)Z";

			// Six slots in parameter order: holdx, holdy, dx, dy, vx, vy. Swapping any two would
			// pass the values to the wrong Java parameters without any error.
			var __args = stackalloc JniArgumentValue [6];
			__args [0] = new JniArgumentValue (holdx);
			__args [1] = new JniArgumentValue (holdy);
			__args [2] = new JniArgumentValue (dx);
			__args [3] = new JniArgumentValue (dy);
			__args [4] = new JniArgumentValue (vx);
			__args [5] = new JniArgumentValue (vy);
			// The Java boolean is returned unchanged.
			var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
			return __rm;
		}

		/// <summary>
		/// Built once, with the two-int, four-float, boolean-returning marshal shape.
		/// </summary>
		static Delegate GetGl_fling_IIFFFFHandler ()
		{
			if (cb_gl_fling_IIFFFF == null)
				cb_gl_fling_IIFFFF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIFFFF_Z) n_Gl_fling_IIFFFF);
			return cb_gl_fling_IIFFFF;
		}

		/// <summary>
		/// The override's bool becomes Java's boolean return value.
		/// </summary>
		static bool n_Gl_fling_IIFFFF (IntPtr jnienv, IntPtr native__this, int holdx, int holdy, float dx, float dy, float vx, float vy)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			bool __result = __this.Gl_fling (holdx, holdy, dx, dy, vx, vy);
			return __result;
		}

		/// <summary>
		/// Cache for the gl_flush_range callback delegate.
		/// </summary>
		static Delegate? cb_gl_flush_range_Ljavax_microedition_khronos_opengles_GL10_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_flush_range' and count(parameter)=1 and parameter[1][@type='javax.microedition.khronos.opengles.GL10']]"
		[global::Android.Runtime.Register ("gl_flush_range", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_flush_range_Ljavax_microedition_khronos_opengles_GL10_Handler")]
		protected virtual unsafe void Gl_flush_range (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10)
		{
			// The member is protected, so from C# only subclasses can call it. The n_ callback
			// still lets Java reach an override.
			const string __id = "gl_flush_range.(Ljavax/microedition/khronos/opengles/GL10;)V";

			try {
				// The same handle-or-zero rule as the other GL10 parameters.
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps gl10 alive until the call has returned.
				global::System.GC.KeepAlive (gl10);
			}
		}

		/// <summary>
		/// Lazily creates the flush-range delegate.
		/// </summary>
		static Delegate GetGl_flush_range_Ljavax_microedition_khronos_opengles_GL10_Handler ()
		{
			if (cb_gl_flush_range_Ljavax_microedition_khronos_opengles_GL10_ == null)
				cb_gl_flush_range_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_flush_range_Ljavax_microedition_khronos_opengles_GL10_);
			return cb_gl_flush_range_Ljavax_microedition_khronos_opengles_GL10_;
		}

		/// <summary>
		/// Java calls this on a C# subclass. Because the method is protected, it can be called here
		/// only from inside the type, which this static member is.
		/// </summary>
		static void n_Gl_flush_range_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_flush_range (gl10);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_is_scroll_finished' and count(parameter)=0]"
		[global::Android.Runtime.Register ("gl_is_scroll_finished", "()Z", "")]
		public unsafe bool Gl_is_scroll_finished ()
		{
			// The Register attribute has an empty connector and the method is not virtual, so it
			// cannot be overridden from C#. The nonvirtual call always runs GLLayout's own Java
			// method.
			const string __id = "gl_is_scroll_finished.()Z";

			// No arguments, so null is passed in place of a buffer.
			var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_layout' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='boolean']]"
		[global::Android.Runtime.Register ("gl_layout", "(FZ)V", "GetGl_layout_FZHandler")]
		public abstract void Gl_layout (float p0, bool p1);

		/// <summary>
		/// Gl_layout is abstract and has no Java-calling body. Every Java call of gl_layout on a C#
		/// subclass lands in that subclass's implementation through n_Gl_layout_FZ.
		/// </summary>
		static Delegate? cb_gl_layout_FZ;

		/// <summary>
		/// Named in the abstract method's Register attribute. It supplies the delegate that Java
		/// calls for the required override.
		/// </summary>
		static Delegate GetGl_layout_FZHandler ()
		{
			if (cb_gl_layout_FZ == null)
				cb_gl_layout_FZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFZ_V) n_Gl_layout_FZ);
			return cb_gl_layout_FZ;
		}

		/// <summary>
		/// Forwards the float and the boolean to the subclass's Gl_layout. Since there is no base
		/// body, nothing here reaches Java's own implementation.
		/// </summary>
		static void n_Gl_layout_FZ (IntPtr jnienv, IntPtr native__this, float p0, bool p1)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_layout (p0, p1);
		}

		/// <summary>
		/// Cache for the gl_move callback delegate.
		/// </summary>
		static Delegate? cb_gl_move_II;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_move' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("gl_move", "(II)V", "GetGl_move_IIHandler")]
		public virtual unsafe void Gl_move (int x, int y)
		{
			// (II)V: x and y in, no return value.
			const string __id = "gl_move.(II)V";

			// x goes in slot 0 and y in slot 1, the same layout as Gl_down and Gl_click.
			var __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (x);
			__args [1] = new JniArgumentValue (y);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Reuses the two-int, void marshal shape.
		/// </summary>
		static Delegate GetGl_move_IIHandler ()
		{
			if (cb_gl_move_II == null)
				cb_gl_move_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_V) n_Gl_move_II);
			return cb_gl_move_II;
		}

		/// <summary>
		/// Maps native__this to the managed layout and calls Gl_move with the raw coordinates.
		/// </summary>
		static void n_Gl_move_II (IntPtr jnienv, IntPtr native__this, int x, int y)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_move (x, y);
		}

		/// <summary>
		/// Cache for the gl_move_end callback delegate.
		/// </summary>
		static Delegate? cb_gl_move_end;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_move_end' and count(parameter)=0]"
		[global::Android.Runtime.Register ("gl_move_end", "()V", "GetGl_move_endHandler")]
		public virtual unsafe void Gl_move_end ()
		{
			// ()V: no parameters and no return value.
			const string __id = "gl_move_end.()V";

			// With no arguments, null stands in for the argument buffer.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Builds the no-argument delegate once.
		/// </summary>
		static Delegate GetGl_move_endHandler ()
		{
			if (cb_gl_move_end == null)
				cb_gl_move_end = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Gl_move_end);
			return cb_gl_move_end;
		}

		/// <summary>
		/// Only the peer lookup happens before the virtual Gl_move_end runs.
		/// </summary>
		static void n_Gl_move_end (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_move_end ();
		}

		/// <summary>
		/// Cache for the gl_render callback delegate.
		/// </summary>
		static Delegate? cb_gl_render_Lcom_lormevik_view_GLPage_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_render' and count(parameter)=1 and parameter[1][@type='com.lormevik.view.GLPage']]"
		[global::Android.Runtime.Register ("gl_render", "(Lcom/lormevik/view/GLPage;)V", "GetGl_render_Lcom_lormevik_view_GLPage_Handler")]
		public virtual unsafe void Gl_render (global::Com.Lormevik.View.GLPage? page)
		{
			// The parameter is a GLPage object, signature (Lcom/…/GLPage;)V.
			const string __id = "gl_render.(Lcom/lormevik/view/GLPage;)V";

			try {
				var __args = stackalloc JniArgumentValue [1];
				// GLPage is a class type, so its Handle is read directly, without the
				// Java.Lang.Object cast that the interface-typed GL10 parameters need. Null
				// becomes a null reference.
				__args [0] = new JniArgumentValue (page == null ? IntPtr.Zero : page.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps page reachable until Java has used its handle.
				global::System.GC.KeepAlive (page);
			}
		}

		/// <summary>
		/// Lazily creates the render delegate.
		/// </summary>
		static Delegate GetGl_render_Lcom_lormevik_view_GLPage_Handler ()
		{
			if (cb_gl_render_Lcom_lormevik_view_GLPage_ == null)
				cb_gl_render_Lcom_lormevik_view_GLPage_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_render_Lcom_lormevik_view_GLPage_);
			return cb_gl_render_Lcom_lormevik_view_GLPage_;
		}

		/// <summary>
		/// page is resolved from the Java reference, reusing a registered managed peer when there
		/// is one, and null stays null.
		/// </summary>
		static void n_Gl_render_Lcom_lormevik_view_GLPage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_page)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var page = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLPage> (native_page, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_render (page);
		}

		/// <summary>
		/// Cache for the gl_reset callback delegate.
		/// </summary>
		static Delegate? cb_gl_reset_Ljavax_microedition_khronos_opengles_GL10_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_reset' and count(parameter)=1 and parameter[1][@type='javax.microedition.khronos.opengles.GL10']]"
		[global::Android.Runtime.Register ("gl_reset", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_reset_Ljavax_microedition_khronos_opengles_GL10_Handler")]
		public virtual unsafe void Gl_reset (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10)
		{
			// One GL10 parameter, void return.
			const string __id = "gl_reset.(Ljavax/microedition/khronos/opengles/GL10;)V";

			try {
				// A single slot holds the GL10 handle, or zero for null.
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// The finally keeps gl10 alive, even if Java throws.
				global::System.GC.KeepAlive (gl10);
			}
		}

		/// <summary>
		/// Creates the reset delegate once.
		/// </summary>
		static Delegate GetGl_reset_Ljavax_microedition_khronos_opengles_GL10_Handler ()
		{
			if (cb_gl_reset_Ljavax_microedition_khronos_opengles_GL10_ == null)
				cb_gl_reset_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_reset_Ljavax_microedition_khronos_opengles_GL10_);
			return cb_gl_reset_Ljavax_microedition_khronos_opengles_GL10_;
		}

		/// <summary>
		/// Converts the GL10 reference without ownership, then calls the virtual Gl_reset.
		/// </summary>
		static void n_Gl_reset_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_reset (gl10);
		}

		/// <summary>
		/// Cache for the gl_resize callback delegate.
		/// </summary>
		static Delegate? cb_gl_resize_II;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_resize' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("gl_resize", "(II)V", "GetGl_resize_IIHandler")]
		public virtual unsafe void Gl_resize (int cx, int cy)
		{
			// (II)V: cx then cy, nothing returned.
			const string __id = "gl_resize.(II)V";

			// cx goes in slot 0 and cy in slot 1.
			var __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (cx);
			__args [1] = new JniArgumentValue (cy);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Same two-int, void shape as gl_down and gl_move.
		/// </summary>
		static Delegate GetGl_resize_IIHandler ()
		{
			if (cb_gl_resize_II == null)
				cb_gl_resize_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_V) n_Gl_resize_II);
			return cb_gl_resize_II;
		}

		/// <summary>
		/// Forwards cx and cy unchanged to the virtual Gl_resize.
		/// </summary>
		static void n_Gl_resize_II (IntPtr jnienv, IntPtr native__this, int cx, int cy)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_resize (cx, cy);
		}

		/// <summary>
		/// Cache for the gl_surface_create callback delegate.
		/// </summary>
		static Delegate? cb_gl_surface_create_Ljavax_microedition_khronos_opengles_GL10_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_surface_create' and count(parameter)=1 and parameter[1][@type='javax.microedition.khronos.opengles.GL10']]"
		[global::Android.Runtime.Register ("gl_surface_create", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_surface_create_Ljavax_microedition_khronos_opengles_GL10_Handler")]
		public virtual unsafe void Gl_surface_create (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10)
		{
			// One GL10 parameter, void return.
			const string __id = "gl_surface_create.(Ljavax/microedition/khronos/opengles/GL10;)V";

			try {
				// A null gl10 becomes IntPtr.Zero in the single slot.
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps gl10 alive until the call returns.
				global::System.GC.KeepAlive (gl10);
			}
		}

		/// <summary>
		/// Creates the surface-create delegate on first request.
		/// </summary>
		static Delegate GetGl_surface_create_Ljavax_microedition_khronos_opengles_GL10_Handler ()
		{
			if (cb_gl_surface_create_Ljavax_microedition_khronos_opengles_GL10_ == null)
				cb_gl_surface_create_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_surface_create_Ljavax_microedition_khronos_opengles_GL10_);
			return cb_gl_surface_create_Ljavax_microedition_khronos_opengles_GL10_;
		}

		/// <summary>
		/// Resolves the GL10 peer and calls Gl_surface_create, so a C# override receives Java's GL
		/// object.
		/// </summary>
		static void n_Gl_surface_create_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_surface_create (gl10);
		}

		/// <summary>
		/// Cache for the gl_surface_destroy callback delegate.
		/// </summary>
		static Delegate? cb_gl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_surface_destroy' and count(parameter)=1 and parameter[1][@type='javax.microedition.khronos.opengles.GL10']]"
		[global::Android.Runtime.Register ("gl_surface_destroy", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_Handler")]
		public virtual unsafe void Gl_surface_destroy (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10)
		{
			// One GL10 parameter, void return.
			const string __id = "gl_surface_destroy.(Ljavax/microedition/khronos/opengles/GL10;)V";

			try {
				var __args = stackalloc JniArgumentValue [1];
				// Handle of the GL object, or zero for null.
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps gl10 reachable for the duration of the Java call.
				global::System.GC.KeepAlive (gl10);
			}
		}

		/// <summary>
		/// Lazily builds the surface-destroy delegate.
		/// </summary>
		static Delegate GetGl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_Handler ()
		{
			if (cb_gl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_ == null)
				cb_gl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_);
			return cb_gl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_;
		}

		/// <summary>
		/// Looks up the GL10 without taking ownership, then forwards it to the virtual
		/// Gl_surface_destroy.
		/// </summary>
		static void n_Gl_surface_destroy_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_surface_destroy (gl10);
		}

		/// <summary>
		/// Cache for the gl_sync callback delegate.
		/// </summary>
		static Delegate? cb_gl_sync;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_sync' and count(parameter)=0]"
		[global::Android.Runtime.Register ("gl_sync", "()V", "GetGl_syncHandler")]
		public virtual unsafe void Gl_sync ()
		{
			// ()V: no parameters, no return value.
			const string __id = "gl_sync.()V";

			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Builds the no-argument delegate once.
		/// </summary>
		static Delegate GetGl_syncHandler ()
		{
			if (cb_gl_sync == null)
				cb_gl_sync = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Gl_sync);
			return cb_gl_sync;
		}

		/// <summary>
		/// Maps the Java object to its managed peer and calls Gl_sync.
		/// </summary>
		static void n_Gl_sync (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.Gl_sync ();
		}

		/// <summary>
		/// Cache for the gl_zoom_confirm callback delegate.
		/// </summary>
		static Delegate? cb_gl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_zoom_confirm' and count(parameter)=1 and parameter[1][@type='javax.microedition.khronos.opengles.GL10']]"
		[global::Android.Runtime.Register ("gl_zoom_confirm", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_Handler")]
		public virtual unsafe void Gl_zoom_confirm (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10)
		{
			// One GL10 parameter, void return.
			const string __id = "gl_zoom_confirm.(Ljavax/microedition/khronos/opengles/GL10;)V";

			try {
				var __args = stackalloc JniArgumentValue [1];
				// The handle, or zero when gl10 is null.
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps gl10 alive until the call has finished.
				global::System.GC.KeepAlive (gl10);
			}
		}

		/// <summary>
		/// Creates the zoom-confirm delegate on first use.
		/// </summary>
		static Delegate GetGl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_Handler ()
		{
			if (cb_gl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_ == null)
				cb_gl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_);
			return cb_gl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_;
		}

		/// <summary>
		/// Forwards the resolved GL10 to the virtual Gl_zoom_confirm.
		/// </summary>
		static void n_Gl_zoom_confirm_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_zoom_confirm (gl10);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_zoom_set' and count(parameter)=1 and parameter[1][@type='float']]"
		[global::Android.Runtime.Register ("gl_zoom_set", "(F)V", "")]
		public unsafe void Gl_zoom_set (float zoom)
		{
			// Not virtual and has an empty connector, so it always calls GLLayout's Java
			// gl_zoom_set directly, with the float in the only slot.
			const string __id = "gl_zoom_set.(F)V";

			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (zoom);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Cache for the gl_zoom_set_pos callback delegate.
		/// </summary>
		static Delegate? cb_gl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_zoom_set_pos' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='com.lormevik.view.GLLayout.PDFPos']]"
		[global::Android.Runtime.Register ("gl_zoom_set_pos", "(IILcom/lormevik/view/GLLayout$PDFPos;)V", "GetGl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_Handler")]
		public virtual unsafe void Gl_zoom_set_pos (int vx, int vy, global::Com.Lormevik.View.GLLayout.PDFPos? pos)
		{
			// Two ints followed by a nested PDFPos object; void return.
			const string __id = "gl_zoom_set_pos.(IILcom/lormevik/view/GLLayout$PDFPos;)V";

			try {
				var __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (vx);
				__args [1] = new JniArgumentValue (vy);
				// PDFPos derives from Java.Lang.Object, so its handle is read directly; null
				// becomes a null Java reference.
				__args [2] = new JniArgumentValue (pos == null ? IntPtr.Zero : pos.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps pos alive while Java reads the object it refers to.
				global::System.GC.KeepAlive (pos);
			}
		}

		/// <summary>
		/// Binds to the two-int-and-one-object marshal shape, the same shape vSetPos uses.
		/// </summary>
		static Delegate GetGl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_Handler ()
		{
			if (cb_gl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_ == null)
				cb_gl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIL_V) n_Gl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_);
			return cb_gl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_;
		}

		/// <summary>
		/// pos is mapped to the nested PDFPos type, and a null native_pos gives null.
		/// </summary>
		static void n_Gl_zoom_set_pos_IILcom_lormevik_view_GLLayout_PDFPos_ (IntPtr jnienv, IntPtr native__this, int vx, int vy, IntPtr native_pos)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var pos = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.PDFPos> (native_pos, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_zoom_set_pos (vx, vy, pos);
		}

		/// <summary>
		/// Cache for the gl_zoom_start callback delegate.
		/// </summary>
		static Delegate? cb_gl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_zoom_start' and count(parameter)=1 and parameter[1][@type='javax.microedition.khronos.opengles.GL10']]"
		[global::Android.Runtime.Register ("gl_zoom_start", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetGl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_Handler")]
		public virtual unsafe void Gl_zoom_start (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10)
		{
			// One GL10 parameter, void return.
			const string __id = "gl_zoom_start.(Ljavax/microedition/khronos/opengles/GL10;)V";

			try {
				var __args = stackalloc JniArgumentValue [1];
				// The GL object's handle, or zero.
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps gl10 reachable until Java returns.
				global::System.GC.KeepAlive (gl10);
			}
		}

		/// <summary>
		/// Lazily creates the zoom-start delegate.
		/// </summary>
		static Delegate GetGl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_Handler ()
		{
			if (cb_gl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_ == null)
				cb_gl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Gl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_);
			return cb_gl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_;
		}

		/// <summary>
		/// Resolves the GL10 and calls the virtual Gl_zoom_start.
		/// </summary>
		static void n_Gl_zoom_start_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_gl10)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var gl10 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_gl10, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_zoom_start (gl10);
		}

		/// <summary>
		/// Cache for the vCanSave callback delegate.
		/// </summary>
		static Delegate? cb_vCanSave;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vCanSave' and count(parameter)=0]"
		[global::Android.Runtime.Register ("vCanSave", "()Z", "GetVCanSaveHandler")]
		public virtual unsafe bool VCanSave ()
		{
			// ()Z: no parameters, boolean result.
			const string __id = "vCanSave.()Z";

			// Returns Java's boolean answer unchanged.
			var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			return __rm;
		}

		/// <summary>
		/// Builds the boolean-returning, no-argument delegate once.
		/// </summary>
		static Delegate GetVCanSaveHandler ()
		{
			if (cb_vCanSave == null)
				cb_vCanSave = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_VCanSave);
			return cb_vCanSave;
		}

		/// <summary>
		/// The override's bool is returned to Java as the method result.
		/// </summary>
		static bool n_VCanSave (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			bool __result = __this.VCanSave ();
			return __result;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vClear' and count(parameter)=2 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("vClear", "(Ljavax/microedition/khronos/opengles/GL10;I)V", "")]
		public unsafe void VClear (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10, int color)
		{
			// Not virtual: always calls GLLayout's Java vClear directly. The GL10 goes in slot 0
			// and the int colour in slot 1.
			const string __id = "vClear.(Ljavax/microedition/khronos/opengles/GL10;I)V";

			try {
				var __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new JniArgumentValue (color);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps gl10 alive through the call.
				global::System.GC.KeepAlive (gl10);
			}
		}

		/// <summary>
		/// Cache for the vFind callback delegate.
		/// </summary>
		static Delegate? cb_vFind_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vFind' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("vFind", "(I)I", "GetVFind_IHandler")]
		public virtual unsafe int VFind (int dir)
		{
			// (I)I: one int in, one int out.
			const string __id = "vFind.(I)I";

			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (dir);
			// Java's int result is returned as is.
			var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
			return __rm;
		}

		/// <summary>
		/// Lazily creates the int-to-int delegate.
		/// </summary>
		static Delegate GetVFind_IHandler ()
		{
			if (cb_vFind_I == null)
				cb_vFind_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_I) n_VFind_I);
			return cb_vFind_I;
		}

		/// <summary>
		/// Passes dir to the virtual VFind and returns its int to Java.
		/// </summary>
		static int n_VFind_I (IntPtr jnienv, IntPtr native__this, int dir)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			int __result = __this.VFind (dir);
			return __result;
		}

		/// <summary>
		/// Cache for the vFindDraw callback delegate.
		/// </summary>
		static Delegate? cb_vFindDraw_Landroid_graphics_Canvas_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vFindDraw' and count(parameter)=1 and parameter[1][@type='android.graphics.Canvas']]"
		[global::Android.Runtime.Register ("vFindDraw", "(Landroid/graphics/Canvas;)V", "GetVFindDraw_Landroid_graphics_Canvas_Handler")]
		public virtual unsafe void VFindDraw (global::Android.Graphics.Canvas? canvas)
		{
			// Takes an android.graphics.Canvas and returns nothing.
			const string __id = "vFindDraw.(Landroid/graphics/Canvas;)V";

			try {
				var __args = stackalloc JniArgumentValue [1];
				// Canvas is cast to Java.Lang.Object to read its handle; a null canvas becomes a
				// null reference.
				__args [0] = new JniArgumentValue (canvas == null ? IntPtr.Zero : ((global::Java.Lang.Object) canvas).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps canvas reachable until Java has finished drawing on it.
				global::System.GC.KeepAlive (canvas);
			}
		}

		/// <summary>
		/// Creates the canvas callback delegate once.
		/// </summary>
		static Delegate GetVFindDraw_Landroid_graphics_Canvas_Handler ()
		{
			if (cb_vFindDraw_Landroid_graphics_Canvas_ == null)
				cb_vFindDraw_Landroid_graphics_Canvas_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_VFindDraw_Landroid_graphics_Canvas_);
			return cb_vFindDraw_Landroid_graphics_Canvas_;
		}

		/// <summary>
		/// Wraps the incoming Canvas reference without owning it, then calls the virtual VFindDraw.
		/// </summary>
		static void n_VFindDraw_Landroid_graphics_Canvas_ (IntPtr jnienv, IntPtr native__this, IntPtr native_canvas)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var canvas = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_canvas, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.VFindDraw (canvas);
		}

		/// <summary>
		/// Cache for the vFindEnd callback delegate.
		/// </summary>
		static Delegate? cb_vFindEnd;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vFindEnd' and count(parameter)=0]"
		[global::Android.Runtime.Register ("vFindEnd", "()V", "GetVFindEndHandler")]
		public virtual unsafe void VFindEnd ()
		{
			// ()V: no parameters, no return value.
			const string __id = "vFindEnd.()V";

			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Builds the no-argument delegate on first request.
		/// </summary>
		static Delegate GetVFindEndHandler ()
		{
			if (cb_vFindEnd == null)
				cb_vFindEnd = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_VFindEnd);
			return cb_vFindEnd;
		}

		/// <summary>
		/// Maps the peer and calls VFindEnd.
		/// </summary>
		static void n_VFindEnd (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.VFindEnd ();
		}

		/// <summary>
		/// Cache for the protected vFindGoto callback delegate.
		/// </summary>
		static Delegate? cb_vFindGoto;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vFindGoto' and count(parameter)=0]"
		[global::Android.Runtime.Register ("vFindGoto", "()V", "GetVFindGotoHandler")]
		protected virtual unsafe void VFindGoto ()
		{
			// Protected, and therefore callable from C# only by subclasses; ()V.
			const string __id = "vFindGoto.()V";

			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Lazily creates the delegate for the protected method.
		/// </summary>
		static Delegate GetVFindGotoHandler ()
		{
			if (cb_vFindGoto == null)
				cb_vFindGoto = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_VFindGoto);
			return cb_vFindGoto;
		}

		/// <summary>
		/// Java reaches a C# override of the protected VFindGoto through here.
		/// </summary>
		static void n_VFindGoto (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.VFindGoto ();
		}

		/// <summary>
		/// Cache for the vFindStart callback delegate.
		/// </summary>
		static Delegate? cb_vFindStart_Ljava_lang_String_ZZ;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vFindStart' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean'] and parameter[3][@type='boolean']]"
		[global::Android.Runtime.Register ("vFindStart", "(Ljava/lang/String;ZZ)V", "GetVFindStart_Ljava_lang_String_ZZHandler")]
		public virtual unsafe void VFindStart (string key, bool match_case, bool whole_word)
		{
			// A String followed by two booleans; void return.
			const string __id = "vFindStart.(Ljava/lang/String;ZZ)V";

			// NewString creates a Java string and returns a local reference to it. Unlike the
			// object parameters, this reference is owned here and has to be released.
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				var __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_key);
				__args [1] = new JniArgumentValue (match_case);
				__args [2] = new JniArgumentValue (whole_word);
				// Slot order is key, match_case, whole_word.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Deletes the string's local reference even when the Java call throws, so repeated
				// searches do not accumulate local references.
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Binds to the one-object, two-boolean marshal shape.
		/// </summary>
		static Delegate GetVFindStart_Ljava_lang_String_ZZHandler ()
		{
			if (cb_vFindStart_Ljava_lang_String_ZZ == null)
				cb_vFindStart_Ljava_lang_String_ZZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZZ_V) n_VFindStart_Ljava_lang_String_ZZ);
			return cb_vFindStart_Ljava_lang_String_ZZ;
		}

		/// <summary>
		/// The key arrives as a Java string reference that is still owned by Java's frame.
		/// </summary>
		static void n_VFindStart_Ljava_lang_String_ZZ (IntPtr jnienv, IntPtr native__this, IntPtr native_key, bool match_case, bool whole_word)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// Reads the string contents without taking ownership of the reference.
			string? key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			__this.VFindStart (key!, match_case, whole_word);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vGetPage' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("vGetPage", "(I)Lcom/lormevik/view/GLPage;", "")]
		public unsafe global::Com.Lormevik.View.GLPage? VGetPage (int pageno)
		{
			// Not virtual: calls Java's one-int vGetPage directly and returns a GLPage.
			const string __id = "vGetPage.(I)Lcom/lormevik/view/GLPage;";

			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (pageno);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
			// TransferLocalRef hands the returned local reference to the wrapper, which releases
			// it. A null result from Java gives null.
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLPage> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate? cb_vGetPage_II;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vGetPage' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("vGetPage", "(II)I", "GetVGetPage_IIHandler")]
		public abstract int VGetPage (int p0, int p1);

		/// <summary>
		/// Named in the abstract overload's Register attribute; supplies the delegate that Java
		/// calls.
		/// </summary>
		static Delegate GetVGetPage_IIHandler ()
		{
			if (cb_vGetPage_II == null)
				cb_vGetPage_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_I) n_VGetPage_II);
			return cb_vGetPage_II;
		}

		/// <summary>
		/// Forwards both ints to the subclass's VGetPage and returns its int to Java.
		/// </summary>
		static int n_VGetPage_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			int __result = __this.VGetPage (p0, p1);
			return __result;
		}

		/// <summary>
		/// Cache for the vGetPos callback delegate.
		/// </summary>
		static Delegate? cb_vGetPos_II;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vGetPos' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("vGetPos", "(II)Lcom/lormevik/view/GLLayout$PDFPos;", "GetVGetPos_IIHandler")]
		public virtual unsafe global::Com.Lormevik.View.GLLayout.PDFPos VGetPos (int vx, int vy)
		{
			// (II) returning a nested PDFPos object.
			const string __id = "vGetPos.(II)Lcom/lormevik/view/GLLayout$PDFPos;";

			var __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (vx);
			__args [1] = new JniArgumentValue (vy);
			// The object result arrives as a local reference, which the next line hands over.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			// The returned wrapper takes ownership of the local reference, and a null result gives
			// null despite the non-nullable return type.
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.PDFPos> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Binds to the two-int, object-returning marshal shape.
		/// </summary>
		static Delegate GetVGetPos_IIHandler ()
		{
			if (cb_vGetPos_II == null)
				cb_vGetPos_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_L) n_VGetPos_II);
			return cb_vGetPos_II;
		}

		/// <summary>
		/// ToLocalJniHandle turns the override's PDFPos into a new local reference, which Java
		/// receives as the return value. A null result becomes a null reference.
		/// </summary>
		static IntPtr n_VGetPos_II (IntPtr jnienv, IntPtr native__this, int vx, int vy)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.VGetPos (vx, vy));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vGetX' and count(parameter)=0]"
		[global::Android.Runtime.Register ("vGetX", "()I", "")]
		public unsafe int VGetX ()
		{
			// Not virtual: reads Java's vGetX result directly as an int.
			const string __id = "vGetX.()I";

			var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vGetY' and count(parameter)=0]"
		[global::Android.Runtime.Register ("vGetY", "()I", "")]
		public unsafe int VGetY ()
		{
			// Not virtual: reads Java's vGetY result directly as an int.
			const string __id = "vGetY.()I";

			var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vGetZoom' and count(parameter)=0]"
		[global::Android.Runtime.Register ("vGetZoom", "()F", "")]
		public unsafe float VGetZoom ()
		{
			// Not virtual: returns Java's vGetZoom float through the Single variant.
			const string __id = "vGetZoom.()F";

			var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
			return __rm;
		}

		/// <summary>
		/// Cache for the vGotoPage callback delegate.
		/// </summary>
		static Delegate? cb_vGotoPage_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vGotoPage' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("vGotoPage", "(I)V", "GetVGotoPage_IHandler")]
		public virtual unsafe void VGotoPage (int pageno)
		{
			// (I)V: the page number in, nothing returned.
			const string __id = "vGotoPage.(I)V";

			// pageno goes in the only slot.
			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (pageno);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Creates the one-int, void delegate once.
		/// </summary>
		static Delegate GetVGotoPage_IHandler ()
		{
			if (cb_vGotoPage_I == null)
				cb_vGotoPage_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_VGotoPage_I);
			return cb_vGotoPage_I;
		}

		/// <summary>
		/// Passes pageno unchanged to the virtual VGotoPage.
		/// </summary>
		static void n_VGotoPage_I (IntPtr jnienv, IntPtr native__this, int pageno)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.VGotoPage (pageno);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vHasFind' and count(parameter)=0]"
		[global::Android.Runtime.Register ("vHasFind", "()Z", "")]
		public unsafe bool VHasFind ()
		{
			// Not virtual: returns Java's vHasFind boolean directly.
			const string __id = "vHasFind.()Z";

			var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
			return __rm;
		}

		/// <summary>
		/// Cache for the vOpen callback delegate.
		/// </summary>
		static Delegate? cb_vOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vOpen' and count(parameter)=3 and parameter[1][@type='com.lormevik.pdf.Document'] and parameter[2][@type='com.lormevik.view.GLLayout.GLListener'] and parameter[3][@type='int']]"
		[global::Android.Runtime.Register ("vOpen", "(Lcom/lormevik/pdf/Document;Lcom/lormevik/view/GLLayout$GLListener;I)V", "GetVOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_IHandler")]
		public virtual unsafe void VOpen (global::Com.Lormevik.Pdf.Document? doc, global::Com.Lormevik.View.GLLayout.IGLListener? listener, int page_gap)
		{
			// A Document, a listener and an int page_gap, in that order; void return.
			const string __id = "vOpen.(Lcom/lormevik/pdf/Document;Lcom/lormevik/view/GLLayout$GLListener;I)V";

			try {
				var __args = stackalloc JniArgumentValue [3];
				// The document's handle, or zero when doc is null.
				__args [0] = new JniArgumentValue (doc == null ? IntPtr.Zero : ((global::Java.Lang.Object) doc).Handle);
				// listener is an interface type, so it is cast to Java.Lang.Object to reach its
				// handle. Both IGLListenerImplementor and the invoker derive from
				// Java.Lang.Object, so either one can be passed.
				__args [1] = new JniArgumentValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				__args [2] = new JniArgumentValue (page_gap);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Both wrappers stay reachable until the Java call returns.
				global::System.GC.KeepAlive (doc);
				global::System.GC.KeepAlive (listener);
			}
		}

		/// <summary>
		/// Binds to the two-object, one-int marshal shape.
		/// </summary>
		static Delegate GetVOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_IHandler ()
		{
			if (cb_vOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_I == null)
				cb_vOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLI_V) n_VOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_I);
			return cb_vOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_I;
		}

		/// <summary>
		/// Receives the document and listener as Java references owned by the caller.
		/// </summary>
		static void n_VOpen_Lcom_selmeria_Document_Lcom_lormevik_view_GLLayout_GLListener_I (IntPtr jnienv, IntPtr native__this, IntPtr native_doc, IntPtr native_listener, int page_gap)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var doc = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document> (native_doc, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The listener handle is resolved as IGLListener. A Java object without a managed peer
			// gets the invoker that the interface's Register attribute names.
			var listener = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.IGLListener> (native_listener, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.VOpen (doc, listener, page_gap);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vRenderFinished' and count(parameter)=0]"
		[global::Android.Runtime.Register ("vRenderFinished", "()Z", "")]
		public unsafe bool VRenderFinished ()
		{
			// Not virtual: returns Java's vRenderFinished boolean directly.
			const string __id = "vRenderFinished.()Z";

			var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
			return __rm;
		}

		/// <summary>
		/// Cache for the vScrolltoPage callback delegate.
		/// </summary>
		static Delegate? cb_vScrolltoPage_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vScrolltoPage' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("vScrolltoPage", "(I)V", "GetVScrolltoPage_IHandler")]
		public virtual unsafe void VScrolltoPage (int pageno)
		{
			// (I)V: the page number in, no return value.
			const string __id = "vScrolltoPage.(I)V";

			// pageno fills the single slot.
			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (pageno);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Creates the delegate on first request.
		/// </summary>
		static Delegate GetVScrolltoPage_IHandler ()
		{
			if (cb_vScrolltoPage_I == null)
				cb_vScrolltoPage_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_VScrolltoPage_I);
			return cb_vScrolltoPage_I;
		}

		/// <summary>
		/// Forwards pageno to the virtual VScrolltoPage.
		/// </summary>
		static void n_VScrolltoPage_I (IntPtr jnienv, IntPtr native__this, int pageno)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.VScrolltoPage (pageno);
		}

		/// <summary>
		/// Cache for the vSetPos callback delegate.
		/// </summary>
		static Delegate? cb_vSetPos_IILcom_lormevik_view_GLLayout_PDFPos_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vSetPos' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='com.lormevik.view.GLLayout.PDFPos']]"
		[global::Android.Runtime.Register ("vSetPos", "(IILcom/lormevik/view/GLLayout$PDFPos;)V", "GetVSetPos_IILcom_lormevik_view_GLLayout_PDFPos_Handler")]
		public virtual unsafe void VSetPos (int vx, int vy, global::Com.Lormevik.View.GLLayout.PDFPos? pos)
		{
			// Two ints and a PDFPos; void return. The same signature as gl_zoom_set_pos.
			const string __id = "vSetPos.(IILcom/lormevik/view/GLLayout$PDFPos;)V";

			try {
				var __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (vx);
				__args [1] = new JniArgumentValue (vy);
				// The PDFPos handle, or zero for null.
				__args [2] = new JniArgumentValue (pos == null ? IntPtr.Zero : pos.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps pos alive until Java has read it.
				global::System.GC.KeepAlive (pos);
			}
		}

		/// <summary>
		/// Lazily creates the vSetPos delegate.
		/// </summary>
		static Delegate GetVSetPos_IILcom_lormevik_view_GLLayout_PDFPos_Handler ()
		{
			if (cb_vSetPos_IILcom_lormevik_view_GLLayout_PDFPos_ == null)
				cb_vSetPos_IILcom_lormevik_view_GLLayout_PDFPos_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIL_V) n_VSetPos_IILcom_lormevik_view_GLLayout_PDFPos_);
			return cb_vSetPos_IILcom_lormevik_view_GLLayout_PDFPos_;
		}

		/// <summary>
		/// Resolves pos as the nested PDFPos type, then forwards vx, vy and pos.
		/// </summary>
		static void n_VSetPos_IILcom_lormevik_view_GLLayout_PDFPos_ (IntPtr jnienv, IntPtr native__this, int vx, int vy, IntPtr native_pos)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var pos = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.PDFPos> (native_pos, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.VSetPos (vx, vy, pos);
		}

		/// <summary>
		/// Cache for the vSetX callback delegate.
		/// </summary>
		static Delegate? cb_vSetX_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vSetX' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("vSetX", "(I)V", "GetVSetX_IHandler")]
		public virtual unsafe void VSetX (int x)
		{
			// (I)V: one int in.
			const string __id = "vSetX.(I)V";

			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (x);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Creates the one-int, void delegate once.
		/// </summary>
		static Delegate GetVSetX_IHandler ()
		{
			if (cb_vSetX_I == null)
				cb_vSetX_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_VSetX_I);
			return cb_vSetX_I;
		}

		/// <summary>
		/// Passes x to the virtual VSetX.
		/// </summary>
		static void n_VSetX_I (IntPtr jnienv, IntPtr native__this, int x)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.VSetX (x);
		}

		/// <summary>
		/// Cache for the vSetY callback delegate.
		/// </summary>
		static Delegate? cb_vSetY_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vSetY' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("vSetY", "(I)V", "GetVSetY_IHandler")]
		public virtual unsafe void VSetY (int y)
		{
			// (I)V: one int in.
			const string __id = "vSetY.(I)V";

			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (y);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Creates the delegate on first request.
		/// </summary>
		static Delegate GetVSetY_IHandler ()
		{
			if (cb_vSetY_I == null)
				cb_vSetY_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_VSetY_I);
			return cb_vSetY_I;
		}

		/// <summary>
		/// Passes y to the virtual VSetY.
		/// </summary>
		static void n_VSetY_I (IntPtr jnienv, IntPtr native__this, int y)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.VSetY (y);
		}

		/// <summary>
		/// Cache for the vSupportZoom callback delegate.
		/// </summary>
		static Delegate? cb_vSupportZoom;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='vSupportZoom' and count(parameter)=0]"
		[global::Android.Runtime.Register ("vSupportZoom", "()Z", "GetVSupportZoomHandler")]
		public virtual unsafe bool VSupportZoom ()
		{
			// ()Z: no parameters, boolean result.
			const string __id = "vSupportZoom.()Z";

			var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			return __rm;
		}

		/// <summary>
		/// Builds the boolean-returning delegate once.
		/// </summary>
		static Delegate GetVSupportZoomHandler ()
		{
			if (cb_vSupportZoom == null)
				cb_vSupportZoom = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_VSupportZoom);
			return cb_vSupportZoom;
		}

		/// <summary>
		/// Returns the override's answer to Java.
		/// </summary>
		static bool n_VSupportZoom (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Lormevik.View.GLLayout> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			bool __result = __this.VSupportZoom ();
			return __result;
		}

		/// <summary>
		/// Lookup table for the Java layout class. Every method and field key in this type resolves
		/// through it by name and signature, and each resolved ID is cached there for later calls.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLLayout", typeof (GLLayout));

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_ctx']"
		[Register ("m_ctx")]
		protected global::Android.Content.Context MCtx {
			// Each read asks Java for the field's current value; nothing is cached on the C# side.
			get {
				const string __id = "m_ctx.Landroid/content/Context;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
				// TransferLocalRef lets the wrapper own and free the local reference that
				// GetObjectValue returned. The ! only silences the nullable warning, so a null
				// field still yields null.
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (__v.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
			set {
				const string __id = "m_ctx.Landroid/content/Context;";
				// ToLocalJniHandle makes a new local reference to value's Java object, or zero for
				// null. It is deleted in the finally once the Java field holds its own reference.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_def_text']"
		[Register ("m_def_text")]
		protected int MDefText {
			// A primitive int field: no references to create or release, just a read or write on
			// every access.
			get {
				const string __id = "m_def_text.I";
			var __v = _members.InstanceFields.GetInt32Value (__id, this);
				return __v;
			}
			set {
				const string __id = "m_def_text.I";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_doc']"
		[Register ("m_doc")]
		protected global::Com.Lormevik.Pdf.Document MDoc {
			// Object field: read with a transferred local reference, like MCtx.
			get {
				const string __id = "m_doc.Lcom/lormevik/pdf/Document;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document> (__v.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
			// Same local-reference handling as MCtx's setter.
			set {
				const string __id = "m_doc.Lcom/lormevik/pdf/Document;";
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_finder']"
		[Register ("m_finder")]
		protected global::Com.Lormevik.View.VFinder MFinder {
			// Object field of type VFinder, read fresh on each access.
			get {
				const string __id = "m_finder.Lcom/lormevik/view/VFinder;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.VFinder> (__v.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
			// The temporary local reference is released after the store, whether or not the store
			// succeeds.
			set {
				const string __id = "m_finder.Lcom/lormevik/view/VFinder;";
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_layh']"
		[Register ("m_layh")]
		protected int MLayh {
			// Int field, read and written directly on the Java object.
			get {
				const string __id = "m_layh.I";
			var __v = _members.InstanceFields.GetInt32Value (__id, this);
				return __v;
			}
			set {
				const string __id = "m_layh.I";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_layw']"
		[Register ("m_layw")]
		protected int MLayw {
			// Int field, read and written directly on the Java object.
			get {
				const string __id = "m_layw.I";
			var __v = _members.InstanceFields.GetInt32Value (__id, this);
				return __v;
			}
			set {
				const string __id = "m_layw.I";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_listener']"
		[Register ("m_listener")]
		protected global::Com.Lormevik.View.GLLayout.IGLListener MListener {
			// Returns the registered managed peer if the stored listener came from C#, such as an
			// IGLListenerImplementor. Otherwise it builds an invoker around the Java object.
			get {
				const string __id = "m_listener.Lcom/lormevik/view/GLLayout$GLListener;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLLayout.IGLListener> (__v.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
			// Stores the listener's Java object in the field; a null value clears it.
			set {
				const string __id = "m_listener.Lcom/lormevik/view/GLLayout$GLListener;";
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_max_zoom']"
		[Register ("m_max_zoom")]
		protected static float MMaxZoom {
			// A static Java field. Reads and writes go through StaticFields and need no instance,
			// so one value is shared by every GLLayout.
			get {
				const string __id = "m_max_zoom.F";
			var __v = _members.StaticFields.GetSingleValue (__id);
				return __v;
			}
			set {
				const string __id = "m_max_zoom.F";
				_members.StaticFields.SetValue (__id, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_pageno1']"
		[Register ("m_pageno1")]
		protected int MPageno1 {
			// Int field, read and written on each access.
			get {
				const string __id = "m_pageno1.I";
			var __v = _members.InstanceFields.GetInt32Value (__id, this);
				return __v;
			}
			set {
				const string __id = "m_pageno1.I";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_pageno2']"
		[Register ("m_pageno2")]
		protected int MPageno2 {
			// Int field, read and written on each access.
			get {
				const string __id = "m_pageno2.I";
			var __v = _members.InstanceFields.GetInt32Value (__id, this);
				return __v;
			}
			set {
				const string __id = "m_pageno2.I";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_pages']"
		[Register ("m_pages")]
		protected global::System.Collections.Generic.IList<global::Com.Lormevik.View.GLPage?>? MPages {
			get {
				const string __id = "m_pages.[Lcom/lormevik/view/GLPage;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
				// The field holds a Java array. FromJniHandle wraps the returned reference as an
				// IList of GLPage and takes ownership of the local reference; a null array gives
				// null.
				return global::Android.Runtime.JavaArray<global::Com.Lormevik.View.GLPage>.FromJniHandle (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				const string __id = "m_pages.[Lcom/lormevik/view/GLPage;";
				// Turns the list into a local Java array reference, or zero for null. That
				// reference is deleted after the field has stored it.
				IntPtr native_value = global::Android.Runtime.JavaArray<global::Com.Lormevik.View.GLPage>.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_page_cnt']"
		[Register ("m_page_cnt")]
		protected int MPageCnt {
			// Int field, read fresh each time.
			get {
				const string __id = "m_page_cnt.I";
			var __v = _members.InstanceFields.GetInt32Value (__id, this);
				return __v;
			}
			set {
				const string __id = "m_page_cnt.I";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_page_gap']"
		[Register ("m_page_gap")]
		protected int MPageGap {
			// Int field; VOpen takes a page_gap argument of the same type.
			get {
				const string __id = "m_page_gap.I";
			var __v = _members.InstanceFields.GetInt32Value (__id, this);
				return __v;
			}
			set {
				const string __id = "m_page_gap.I";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_scale']"
		[Register ("m_scale")]
		protected float MScale {
			// Float field read through the Single accessor.
			get {
				const string __id = "m_scale.F";
			var __v = _members.InstanceFields.GetSingleValue (__id, this);
				return __v;
			}
			set {
				const string __id = "m_scale.F";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_scale_min']"
		[Register ("m_scale_min")]
		protected float MScaleMin {
			// Float field read through the Single accessor.
			get {
				const string __id = "m_scale_min.F";
			var __v = _members.InstanceFields.GetSingleValue (__id, this);
				return __v;
			}
			set {
				const string __id = "m_scale_min.F";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_scroller']"
		[Register ("m_scroller")]
		protected global::Android.Widget.Scroller MScroller {
			get {
				const string __id = "m_scroller.Landroid/widget/Scroller;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
				// Wraps the Scroller reference with TransferLocalRef, as the other object fields
				// do.
				return global::Java.Lang.Object.GetObject<global::Android.Widget.Scroller> (__v.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
			set {
				const string __id = "m_scroller.Landroid/widget/Scroller;";
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_thread']"
		[Register ("m_thread")]
		protected global::Com.Lormevik.View.GLThread MThread {
			get {
				const string __id = "m_thread.Lcom/lormevik/view/GLThread;";
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
				// Wraps the GLThread reference; a null field yields null.
				return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLThread> (__v.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
			set {
				const string __id = "m_thread.Lcom/lormevik/view/GLThread;";
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_vh']"
		[Register ("m_vh")]
		protected int MVh {
			// Int field, read and written on each access.
			get {
				const string __id = "m_vh.I";
			var __v = _members.InstanceFields.GetInt32Value (__id, this);
				return __v;
			}
			set {
				const string __id = "m_vh.I";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/field[@name='m_vw']"
		[Register ("m_vw")]
		protected int MVw {
			// Int field, read and written on each access.
			get {
				const string __id = "m_vw.I";
			var __v = _members.InstanceFields.GetInt32Value (__id, this);
				return __v;
			}
			set {
				const string __id = "m_vw.I";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		/// <summary>
		/// Handle of GLLayout's Java class, taken from the peer table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Points the base at GLLayout's lookup table, so inherited member lookups use this class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports GLLayout's Java class as the boundary class for the base's dispatch decisions.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Pairs the Java class above with the managed type registered in _members.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java instance for a subclass. transfer decides whether the new peer
		/// takes over javaReference.
		/// </summary>
		protected GLLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/constructor[@name='GLLayout' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		protected unsafe GLLayout (global::Android.Content.Context? context) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means the Java object already exists and this managed peer is
			// being attached to it, so a second Java instance must not be created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				var __args = stackalloc JniArgumentValue [1];
				// A null context is passed as a null Java reference.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// Passing this.GetType() gives a C# subclass an instance of its own Java peer
				// class rather than of the abstract base.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", this.GetType (), __args);
				// The handle is set before the Java constructor runs, so callbacks made during
				// construction can find this managed object.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
			} finally {
				// Keeps context alive until the Java constructor has finished with it.
				global::System.GC.KeepAlive (context);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout']/method[@name='gl_abort_scroll' and count(parameter)=0]"
		[global::Android.Runtime.Register ("gl_abort_scroll", "()V", "")]
		public unsafe void Gl_abort_scroll ()
		{
			// Not virtual: always calls GLLayout's Java gl_abort_scroll directly, with no
			// arguments.
			const string __id = "gl_abort_scroll.()V";

			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout.PDFPos']"
		[global::Android.Runtime.Register ("com/lormevik/view/GLLayout$PDFPos", DoNotGenerateAcw=true)]
		public class PDFPos : global::Java.Lang.Object {

			// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout.PDFPos']/field[@name='pageno']"
			[Register ("pageno")]
			public int Pageno {
				// Resolves through PDFPos's own _members, because the nested declaration hides
				// GLLayout's, so the field key applies to the PDFPos Java class.
				get {
					const string __id = "pageno.I";
				var __v = _members.InstanceFields.GetInt32Value (__id, this);
					return __v;
				}
				// Writes the int straight into the Java object's field.
				set {
					const string __id = "pageno.I";
					_members.InstanceFields.SetValue (__id, this, value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout.PDFPos']/field[@name='x']"
			[Register ("x")]
			public float X {
				// Float field of the PDFPos object, read on each access.
				get {
					const string __id = "x.F";
				var __v = _members.InstanceFields.GetSingleValue (__id, this);
					return __v;
				}
				// Writes the float straight into the Java field.
				set {
					const string __id = "x.F";
					_members.InstanceFields.SetValue (__id, this, value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout.PDFPos']/field[@name='y']"
			[Register ("y")]
			public float Y {
				// Float field of the PDFPos object, read on each access.
				get {
					const string __id = "y.F";
				var __v = _members.InstanceFields.GetSingleValue (__id, this);
					return __v;
				}
				// Writes the float straight into the Java field.
				set {
					const string __id = "y.F";
					_members.InstanceFields.SetValue (__id, this, value);
				}
			}

			/// <summary>
			/// Lookup table for the nested Java PDFPos class, separate from GLLayout's.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/view/GLLayout$PDFPos", typeof (PDFPos));

			/// <summary>
			/// Handle of the PDFPos Java class.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Makes inherited lookups on PDFPos use its own table.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Reports the PDFPos Java class as the dispatch boundary.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// The managed type registered in PDFPos's table.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing Java PDFPos, for example one returned by VGetPos.
			/// </summary>
			protected PDFPos (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLLayout.PDFPos']/constructor[@name='GLLayout.PDFPos' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public unsafe PDFPos () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Skips creation when a Java object is already attached to this peer.
				if (Handle != IntPtr.Zero)
					return;

				// Uses the no-argument Java constructor, so null stands in for the argument list.
				// The handle is set before that constructor runs.
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			}
		}
	}
}
#pragma warning restore 1591
