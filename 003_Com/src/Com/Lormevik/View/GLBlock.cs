/*
 * Exposes a Java class to managed code through JNI: each property, constructor and method forwards
 * to the Java field, constructor or method of the same name, and no field value is cached on the
 * C# side. All lookups go through the static _members table, keyed by the Java class path and by
 * name-plus-signature strings such as "GetX.()I". Instance calls are nonvirtual, so the Java
 * class's own implementation runs even if a Java subclass overrides it. Object arguments are
 * passed as their JNI handles and kept reachable with GC.KeepAlive until each call returns, while
 * array arguments are copied into a Java array and back.
 */
using System;
using Android.Runtime;
using Java.Interop;

#pragma warning disable 1591

namespace Com.Lormevik.View {
	// Metadata.xml XPath class reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']"
	[global::Android.Runtime.Register ("com/lormevik/view/GLBlock", DoNotGenerateAcw=true)]
	public class GLBlock : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/field[@name='m_cell_size']"
		[global::Android.Runtime.Register ("m_cell_size")]
		public static int MCellSize {
			// Reads the Java static field on every access; the ".I" suffix is the JNI type code
			// for int and must match the Java field's declared type.
			get {
				return _members.StaticFields.GetInt32Value ("m_cell_size.I");
			}
			set {
				// Writes straight to the Java static field, so Java code and every later read
				// through this property see the new value.
				_members.StaticFields.SetValue ("m_cell_size.I", value);
			}
		}

		/// <summary>
		/// One peer-member table per class, built from the JNI class path and this managed type;
		/// every field, constructor and method call below resolves its member through it, so the
		/// path here must match the Java class exactly.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members =  new XAPeerMembers ("com/lormevik/view/GLBlock", typeof (GLBlock));
		/// <summary>
		/// JNI handle of the Java class itself, not of any instance, taken from the same table.
		/// </summary>
		internal static new nint class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1004:AvoidParameterNameDifferencesForOverrides", Justification = "Mismatch from Android API definition")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1004:AvoidParameterNameDifferencesForOverrides", Justification = "Mismatch from Android API definition")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override nint ThresholdClass {
			// Reports this class's JNI class handle to the Java.Lang.Object base; together with
			// ThresholdType below it ties these members to this exact Java class.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1004:AvoidParameterNameDifferencesForOverrides", Justification = "Mismatch from Android API definition")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists, and no Java constructor runs; transfer says
		/// whether this wrapper takes over the given reference or leaves it with the caller.
		/// </summary>
		protected GLBlock (nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/constructor[@name='GLBlock' and count(parameter)=8 and parameter[1][@type='com.lormevik.pdf.Document'] and parameter[2][@type='int'] and parameter[3][@type='float'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='int'] and parameter[8][@type='int']]"
		[global::Android.Runtime.Register (".ctor", "(Lcom/lormevik/pdf/Document;IFIIIII)V", "")]
		protected unsafe GLBlock (global::Com.Lormevik.Pdf.Document doc, int pageno, float scale, int x, int y, int w, int h, int ph) : base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java side already created the object and this managed
			// peer is only being attached, so a second Java instance must not be created.
			if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
				return;

			try {
				// The eight arguments go into a stack buffer in exactly the order of the JNI
				// signature (Document, int, float, then five ints); changing the order or a type
				// here without changing the signature string would hand values to the wrong Java
				// parameters. A null doc is passed as a null Java reference.
				JniArgumentValue* __args = stackalloc JniArgumentValue [8];
				__args [0] = new JniArgumentValue ((doc == null) ? IntPtr.Zero : ((global::Java.Lang.Object) doc).Handle);
				__args [1] = new JniArgumentValue (pageno);
				__args [2] = new JniArgumentValue (scale);
				__args [3] = new JniArgumentValue (x);
				__args [4] = new JniArgumentValue (y);
				__args [5] = new JniArgumentValue (w);
				__args [6] = new JniArgumentValue (h);
				__args [7] = new JniArgumentValue (ph);
				// Creates the Java object using the runtime type of this instance, so a managed
				// subclass goes through the same path; SetHandle has to run before
				// FinishCreateInstance so the wrapper already holds the reference when
				// construction completes.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/lormevik/pdf/Document;IFIIIII)V", ((object) this).GetType (), __args);
				// TransferLocalRef hands the JNI local reference to this wrapper, which keeps it
				// for the object's lifetime instead of letting it expire with the current call.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/lormevik/pdf/Document;IFIIIII)V", this, __args);
			} finally {
				// Keeps doc reachable until the JNI call has returned, so the garbage collector
				// cannot finalize it and release the Java handle that sits in the argument buffer.
				global::System.GC.KeepAlive (doc);
			}
		}

		// Metadata.xml XPath constructor reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/constructor[@name='GLBlock' and count(parameter)=2 and parameter[1][@type='com.lormevik.view.GLBlock'] and parameter[2][@type='com.lormevik.pdf.Document']]"
		[global::Android.Runtime.Register (".ctor", "(Lcom/lormevik/view/GLBlock;Lcom/lormevik/pdf/Document;)V", "")]
		protected unsafe GLBlock (global::Com.Lormevik.View.GLBlock src, global::Com.Lormevik.Pdf.Document doc) : base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
				return;

			try {
				// Same sequence as the eight-argument constructor, with the signature (GLBlock,
				// Document); either argument may be null and is then passed as a null Java
				// reference.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((src == null) ? IntPtr.Zero : ((global::Java.Lang.Object) src).Handle);
				__args [1] = new JniArgumentValue ((doc == null) ? IntPtr.Zero : ((global::Java.Lang.Object) doc).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/lormevik/view/GLBlock;Lcom/lormevik/pdf/Document;)V", ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/lormevik/view/GLBlock;Lcom/lormevik/pdf/Document;)V", this, __args);
			} finally {
				// Both object arguments are kept alive because both of their handles were handed
				// to Java.
				global::System.GC.KeepAlive (src);
				global::System.GC.KeepAlive (doc);
			}
		}

		/// <summary>
		/// Each read is a fresh JNI call to the Java GetBottom method, so the value reflects the
		/// Java object's current state; there is no setter.
		/// </summary>
		protected unsafe int Bottom {
			// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='GetBottom' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetBottom", "()I", "")]
			get {
				return _members.InstanceMethods.InvokeNonvirtualInt32Method ("GetBottom.()I", this, null);
			}
		}

		/// <summary>
		/// Read-only, fetched through the Java GetPageNo method on every access.
		/// </summary>
		protected unsafe int PageNo {
			// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='GetPageNo' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetPageNo", "()I", "")]
			get {
				return _members.InstanceMethods.InvokeNonvirtualInt32Method ("GetPageNo.()I", this, null);
			}
		}

		/// <summary>
		/// Read-only, fetched through the Java GetRight method on every access.
		/// </summary>
		protected unsafe int Right {
			// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='GetRight' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetRight", "()I", "")]
			get {
				return _members.InstanceMethods.InvokeNonvirtualInt32Method ("GetRight.()I", this, null);
			}
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='GetH' and count(parameter)=0]"
		[global::Android.Runtime.Register ("GetH", "()I", "")]
		protected unsafe int GetH ()
		{
			// GetH, GetW, GetX and GetY are exposed as methods rather than properties but call
			// their Java getters the same way; passing null for the argument buffer matches their
			// empty "()I" signature.
			return _members.InstanceMethods.InvokeNonvirtualInt32Method ("GetH.()I", this, null);
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='GetW' and count(parameter)=0]"
		[global::Android.Runtime.Register ("GetW", "()I", "")]
		protected unsafe int GetW ()
		{
			return _members.InstanceMethods.InvokeNonvirtualInt32Method ("GetW.()I", this, null);
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='GetX' and count(parameter)=0]"
		[global::Android.Runtime.Register ("GetX", "()I", "")]
		protected unsafe int GetX ()
		{
			return _members.InstanceMethods.InvokeNonvirtualInt32Method ("GetX.()I", this, null);
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='GetY' and count(parameter)=0]"
		[global::Android.Runtime.Register ("GetY", "()I", "")]
		protected unsafe int GetY ()
		{
			return _members.InstanceMethods.InvokeNonvirtualInt32Method ("GetY.()I", this, null);
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='bk_destroy' and count(parameter)=0]"
		[global::Android.Runtime.Register ("bk_destroy", "()V", "")]
		protected unsafe void Bk_destroy ()
		{
			// Takes no arguments and returns nothing; a Java exception thrown by bk_destroy
			// surfaces as a managed exception from this call.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("bk_destroy.()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='bk_render' and count(parameter)=0]"
		[global::Android.Runtime.Register ("bk_render", "()V", "")]
		protected unsafe void Bk_render ()
		{
			// Same argument-free, nonvirtual call shape as Bk_destroy, targeting bk_render.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("bk_render.()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='create_buf' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[global::Android.Runtime.Register ("create_buf", "([B)Ljava/nio/ByteBuffer;", "")]
		protected static unsafe global::Java.Nio.ByteBuffer Create_buf (byte[] val)
		{
			// Copies val into a new Java byte array; the Java method receives that copy, not the
			// managed array itself.
			IntPtr native_val = global::Android.Runtime.JNIEnv.NewArray (val);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_val);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("create_buf.([B)Ljava/nio/ByteBuffer;", __args);
				// The returned ByteBuffer's local reference is handed over to the wrapper that
				// GetObject creates or finds.
				return global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Skipped for a null val. Otherwise the Java array's contents are copied back into
				// val before the local reference is deleted, so any writes the Java method made to
				// its array also reach the caller's array.
				if (val != null) {
					global::Android.Runtime.JNIEnv.CopyArray (native_val, val);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_val);
				}
				global::System.GC.KeepAlive (val);
			}
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='create_buf' and count(parameter)=1 and parameter[1][@type='int[]']]"
		[global::Android.Runtime.Register ("create_buf", "([I)Ljava/nio/IntBuffer;", "")]
		protected static unsafe global::Java.Nio.IntBuffer Create_buf (int[] val)
		{
			// int[] overload: same copy-in, call, copy-back sequence as the byte[] version, but
			// returning an IntBuffer.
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

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='drawQuadColor' and count(parameter)=13 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='int'] and parameter[8][@type='int'] and parameter[9][@type='int'] and parameter[10][@type='int'] and parameter[11][@type='float'] and parameter[12][@type='float'] and parameter[13][@type='float']]"
		[global::Android.Runtime.Register ("drawQuadColor", "(Ljavax/microedition/khronos/opengles/GL10;IIIIIIIIIFFF)V", "")]
		public static unsafe void DrawQuadColor (global::Javax.Microedition.Khronos.Opengles.IGL10 gl10, int text_white, int vx00, int vy00, int vx10, int vy10, int vx01, int vy01, int vx11, int vy11, float r, float g, float b)
		{
			try {
				// Static, so no instance is needed; the thirteen arguments follow the signature
				// order: gl10, text_white, the eight ints vx00 through vy11 with x before y, then
				// r, g and b as floats.
				JniArgumentValue* __args = stackalloc JniArgumentValue [13];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new JniArgumentValue (text_white);
				__args [2] = new JniArgumentValue (vx00);
				__args [3] = new JniArgumentValue (vy00);
				__args [4] = new JniArgumentValue (vx10);
				__args [5] = new JniArgumentValue (vy10);
				__args [6] = new JniArgumentValue (vx01);
				__args [7] = new JniArgumentValue (vy01);
				__args [8] = new JniArgumentValue (vx11);
				__args [9] = new JniArgumentValue (vy11);
				__args [10] = new JniArgumentValue (r);
				__args [11] = new JniArgumentValue (g);
				__args [12] = new JniArgumentValue (b);
				// Resolved through StaticMethods because drawQuadColor is static on the Java
				// class; the full signature string selects this exact overload.
				_members.StaticMethods.InvokeVoidMethod ("drawQuadColor.(Ljavax/microedition/khronos/opengles/GL10;IIIIIIIIIFFF)V", __args);
			} finally {
				global::System.GC.KeepAlive (gl10);
			}
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='drawQuadFixed' and count(parameter)=17 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='int'] and parameter[8][@type='int'] and parameter[9][@type='int'] and parameter[10][@type='int'] and parameter[11][@type='int'] and parameter[12][@type='int'] and parameter[13][@type='int'] and parameter[14][@type='int'] and parameter[15][@type='int'] and parameter[16][@type='int'] and parameter[17][@type='int']]"
		[global::Android.Runtime.Register ("drawQuadFixed", "(Ljavax/microedition/khronos/opengles/GL10;IIIIIIIIIIIIIIII)V", "")]
		public static unsafe void DrawQuadFixed (global::Javax.Microedition.Khronos.Opengles.IGL10 gl10, int vx00, int vy00, int vx10, int vy10, int vx01, int vy01, int vx11, int vy11, int tx00, int ty00, int tx10, int ty10, int tx01, int ty01, int tx11, int ty11)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [17];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new JniArgumentValue (vx00);
				__args [2] = new JniArgumentValue (vy00);
				__args [3] = new JniArgumentValue (vx10);
				__args [4] = new JniArgumentValue (vy10);
				__args [5] = new JniArgumentValue (vx01);
				__args [6] = new JniArgumentValue (vy01);
				__args [7] = new JniArgumentValue (vx11);
				__args [8] = new JniArgumentValue (vy11);
				__args [9] = new JniArgumentValue (tx00);
				__args [10] = new JniArgumentValue (ty00);
				__args [11] = new JniArgumentValue (tx10);
				__args [12] = new JniArgumentValue (ty10);
				__args [13] = new JniArgumentValue (tx01);
				__args [14] = new JniArgumentValue (ty01);
				__args [15] = new JniArgumentValue (tx11);
				__args [16] = new JniArgumentValue (ty11);
				_members.StaticMethods.InvokeVoidMethod ("drawQuadFixed.(Ljavax/microedition/khronos/opengles/GL10;IIIIIIIIIIIIIIII)V", __args);
			} finally {
				global::System.GC.KeepAlive (gl10);
			}
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='gl_draw' and count(parameter)=6 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int']]"
		[global::Android.Runtime.Register ("gl_draw", "(Ljavax/microedition/khronos/opengles/GL10;IIIII)V", "")]
		protected unsafe void Gl_draw (global::Javax.Microedition.Khronos.Opengles.IGL10 gl10, int def_text, int left, int top, int right, int bottom)
		{
			try {
				// Instance call on this object's handle; after gl10 come def_text and then left,
				// top, right and bottom, in the order the signature lists its five ints.
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new JniArgumentValue (def_text);
				__args [2] = new JniArgumentValue (left);
				__args [3] = new JniArgumentValue (top);
				__args [4] = new JniArgumentValue (right);
				__args [5] = new JniArgumentValue (bottom);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("gl_draw.(Ljavax/microedition/khronos/opengles/GL10;IIIII)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (gl10);
			}
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='gl_draw_curl' and count(parameter)=6 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int']]"
		[global::Android.Runtime.Register ("gl_draw_curl", "(Ljavax/microedition/khronos/opengles/GL10;IIIII)V", "")]
		protected unsafe void Gl_draw_curl (global::Javax.Microedition.Khronos.Opengles.IGL10 gl10, int def_text, int type, int x, int y, int text_shadow)
		{
			// Same signature shape as gl_draw, so the two are told apart only by name; here the
			// five ints are def_text, type, x, y and text_shadow in that order.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new JniArgumentValue (def_text);
				__args [2] = new JniArgumentValue (type);
				__args [3] = new JniArgumentValue (x);
				__args [4] = new JniArgumentValue (y);
				__args [5] = new JniArgumentValue (text_shadow);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("gl_draw_curl.(Ljavax/microedition/khronos/opengles/GL10;IIIII)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (gl10);
			}
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='gl_end' and count(parameter)=1 and parameter[1][@type='javax.microedition.khronos.opengles.GL10']]"
		[global::Android.Runtime.Register ("gl_end", "(Ljavax/microedition/khronos/opengles/GL10;)Z", "")]
		protected unsafe bool Gl_end (global::Javax.Microedition.Khronos.Opengles.IGL10 gl10)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				// The Java boolean result is returned unchanged.
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("gl_end.(Ljavax/microedition/khronos/opengles/GL10;)Z", this, __args);
			} finally {
				global::System.GC.KeepAlive (gl10);
			}
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='gl_make_text' and count(parameter)=0]"
		[global::Android.Runtime.Register ("gl_make_text", "()Z", "")]
		protected unsafe bool Gl_make_text ()
		{
			return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("gl_make_text.()Z", this, null);
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='gl_start' and count(parameter)=0]"
		[global::Android.Runtime.Register ("gl_start", "()Z", "")]
		protected unsafe bool Gl_start ()
		{
			// Returns the Java method's boolean result; nothing on the C# side tracks whether
			// gl_start was called before gl_draw or gl_end.
			return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("gl_start.()Z", this, null);
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='has_render' and count(parameter)=0]"
		[global::Android.Runtime.Register ("has_render", "()Z", "")]
		protected unsafe bool Has_render ()
		{
			return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("has_render.()Z", this, null);
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='isCross' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		[global::Android.Runtime.Register ("isCross", "(IIII)Z", "")]
		protected unsafe bool IsCross (int left, int top, int right, int bottom)
		{
			// No try/finally here, unlike the methods above, because only ints are passed and no
			// managed object has to be kept alive.
			const string __id = "isCross.(IIII)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			__args [0] = new JniArgumentValue (left);
			__args [1] = new JniArgumentValue (top);
			__args [2] = new JniArgumentValue (right);
			__args [3] = new JniArgumentValue (bottom);
			var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, __args);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/package[@name='com.lormevik.view']/class[@name='GLBlock']/method[@name='is_rendering' and count(parameter)=0]"
		[global::Android.Runtime.Register ("is_rendering", "()Z", "")]
		protected unsafe bool Is_rendering ()
		{
			// Each call queries the Java object, so the result can differ between calls.
			return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("is_rendering.()Z", this, null);
		}

	}
}
