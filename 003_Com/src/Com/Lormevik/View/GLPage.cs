/*
 * Wraps the Java class com/lormevik/view/GLPage so C# can create a page from a Document and page
 * number, read its Left, Top, Right, Bottom, Width, Height, PageNo and Scale, convert values
 * between coordinate forms, reflow it, and drive its OpenGL ES drawing calls. Each member forwards
 * to the Java method named in its Register attribute through the shared _members table. All state
 * lives on the Java side, so every property read is a fresh JNI call. All calls but Reflow,
 * Gl_set_dirty and VFinished are nonvirtual; those four are virtual and have callback delegates
 * that let Java reach C# overrides.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View {


	/// <summary>
	/// <para>GLPage is a view page in document.</para>
	/// </summary>
	/// <java-name>
	/// com/lormevik/view/GLPage
	/// </java-name>
	[global::Android.Runtime.Register ("com/lormevik/view/GLPage", DoNotGenerateAcw=true)]
	public class GLPage : global::Java.Lang.Object, global::Com.Lormevik.View.ILayoutViewVPage {
		/// <summary>
		/// Hides the base class_ref and returns the Java class handle that _members resolved from
		/// the name com/lormevik/view/GLPage.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Per-class lookup table. Each __id string below is resolved against it to a cached Java
		/// method ID. A mistyped name or signature therefore fails only when that member is first
		/// called, not at build time.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/lormevik/view/GLPage", typeof (GLPage));

		/// <summary>
		/// Exposes _members to the runtime for this type's field and method lookups. The attributes
		/// hide it from debugger views and editor listings.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {return _members;}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType report the Java class and managed type this wrapper
		/// binds, so the runtime resolves GLPage rather than java.lang.Object as the peer type.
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

		/// <summary>
		/// Wraps a Java GLPage that already exists, such as one Java hands back to C#. The transfer
		/// value decides whether this wrapper owns the given reference or leaves it with the
		/// caller.
		/// </summary>
		protected GLPage (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/constructor[@name='GLPage' and count(parameter)=2 and parameter[1][@type='com.lormevik.pdf.Document'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register (".ctor", "(Lcom/lormevik/pdf/Document;I)V", "")]
		public unsafe GLPage (global::Com.Lormevik.Pdf.Document? doc, int pageno)
			: base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// For a constructor the key is only the JNI signature: a com/lormevik/pdf/Document and
			// an int in, void out.
			const string __id = "(Lcom/lormevik/pdf/Document;I)V";

			// If a Java peer is already bound to this object, the constructor returns without
			// creating a second GLPage on the Java side.
			if (Handle != IntPtr.Zero)
				return;

			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				// A null doc is sent to Java as a null reference, and pageno is passed as given
				// with no range check here. For example, new GLPage(doc, 3) fills the buffer with
				// doc's handle and 3.
				__args [0] = new global::Java.Interop.JniArgumentValue ((doc == null) ? IntPtr.Zero : ((global::Java.Lang.Object) doc).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue (pageno);
				// Creation takes two phases. StartCreateInstance builds the object for
				// this.GetType(), and SetHandle binds its local reference to this wrapper.
				// FinishCreateInstance runs last because it needs that handle in place on this.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps the doc wrapper reachable until the Java constructor has returned, so its
				// handle cannot be released during the call.
				GC.KeepAlive (doc);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/field[@name='bottom']"
		protected unsafe int Bottom {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='GetBottom' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetBottom", "()I", "")]

			get {
				// Each read calls the Java method GetBottom nonvirtually. Nothing is cached on
				// this side, so two reads can differ if Java code changes the page in between.
				const string __id = "GetBottom.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
						return __rm;
				} finally {
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/field[@name='height']"
		protected unsafe int Height {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='GetHeight' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetHeight", "()I", "")]

			get {
				// Same pattern as Bottom: a fresh nonvirtual call to GetHeight on every read. Only
				// subclasses can read it because the property is protected.
				const string __id = "GetHeight.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
						return __rm;
				} finally {
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/field[@name='left']"
		protected unsafe int Left {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='GetLeft' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetLeft", "()I", "")]

			get {
				// Left, Right, Top and Bottom are four separate JNI calls. Reading all four costs
				// four round trips, and the values do not come from one consistent snapshot.
				const string __id = "GetLeft.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
						return __rm;
				} finally {
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/field[@name='pageno']"
		public unsafe int PageNo {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='GetPageNo' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetPageNo", "()I", "")]

			get {
				// PageNo is public, unlike the geometry properties, but like them it is read from
				// Java on every access.
				const string __id = "GetPageNo.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
						return __rm;
				} finally {
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/field[@name='right']"
		protected unsafe int Right {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='GetRight' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetRight", "()I", "")]

			get {
				const string __id = "GetRight.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
						return __rm;
				} finally {
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/field[@name='scale']"
		public unsafe float Scale {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='GetScale' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetScale", "()F", "")]

			get {
				// The float getter uses the Single variant of the invoke call to match the F
				// result in ()F. An Int32 variant here would not match the Java method's return
				// type.
				const string __id = "GetScale.()F";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
						return __rm;
				} finally {
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/field[@name='top']"
		protected unsafe int Top {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='GetTop' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetTop", "()I", "")]

			get {
				const string __id = "GetTop.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
						return __rm;
				} finally {
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/field[@name='width']"
		protected unsafe int Width {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='GetWidth' and count(parameter)=0]"
			[global::Android.Runtime.Register ("GetWidth", "()I", "")]

			get {
				// Width is read straight from GetWidth on the Java side. It is not computed here
				// from Left and Right.
				const string __id = "GetWidth.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
						return __rm;
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='CreateInvertMatrix' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='float']]"
		[global::Android.Runtime.Register ("CreateInvertMatrix", "(FF)Lcom/lormevik/pdf/Matrix;", "")]
		public unsafe global::Com.Lormevik.Pdf.Matrix CreateInvertMatrix (float scrollx, float scrolly)
		{
			// The signature (FF)Lcom/lormevik/pdf/Matrix; means two floats in, the scroll offsets
			// scrollx and scrolly, and a Java Matrix object out.
			const string __id = "CreateInvertMatrix.(FF)Lcom/lormevik/pdf/Matrix;";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (scrollx);
				__args [1] = new global::Java.Interop.JniArgumentValue (scrolly);
				// Nonvirtual: this always runs GLPage's own Java CreateInvertMatrix, even when the
				// object is a Java subclass that overrides it.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				// GetObject with TransferLocalRef wraps the returned reference and takes over the
				// local reference, so repeated calls do not pile up JNI local references.
				return global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Matrix> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='GetPDFX' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("GetPDFX", "(I)F", "")]
		protected unsafe float GetPDFX (int vx)
		{
			// GetPDFX and GetPDFY each take one int and return a float, as (I)F in their keys
			// shows. Both are protected, so only subclasses can call them.
			const string __id = "GetPDFX.(I)F";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (vx);
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, __args);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='GetPDFY' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("GetPDFY", "(I)F", "")]
		protected unsafe float GetPDFY (int vy)
		{
			const string __id = "GetPDFY.(I)F";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (vy);
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, __args);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='GetVX' and count(parameter)=1 and parameter[1][@type='float']]"
		[global::Android.Runtime.Register ("GetVX", "(F)I", "")]
		public unsafe int GetVX (float pdfx)
		{
			const string __id = "GetVX.(F)I";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (pdfx);
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, __args);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='GetVY' and count(parameter)=1 and parameter[1][@type='float']]"
		[global::Android.Runtime.Register ("GetVY", "(F)I", "")]
		public unsafe int GetVY (float pdfy)
		{
			const string __id = "GetVY.(F)I";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (pdfy);
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, __args);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='Reflow' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='float'] and parameter[3][@type='boolean']]"
		[global::Android.Runtime.Register ("Reflow", "(IFZ)Landroid/graphics/Bitmap;", "GetReflow_IFZHandler")]
		public virtual unsafe global::Android.Graphics.Bitmap? Reflow (int w, float scale, bool render_images)
		{
			// This Reflow overload is selected in Java by the (IFZ) signature, whose third
			// argument is a boolean. The other overload has the same name but differs in its last
			// parameter and its return type.
			const string __id = "Reflow.(IFZ)Landroid/graphics/Bitmap;";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = new global::Java.Interop.JniArgumentValue (w);
				__args [1] = new global::Java.Interop.JniArgumentValue (scale);
				__args [2] = new global::Java.Interop.JniArgumentValue (render_images);
				// Virtual invocation lets a Java override of Reflow run. Java callers reach a C#
				// override through the handler registered below.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// A null return from Java becomes null here. Otherwise the Bitmap wrapper takes
				// over the local reference.
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for Java calls into the (IFZ) Reflow. GetReflow_IFZHandler, named in the
		/// Register attribute above, creates it on first use and returns the same instance after
		/// that.
		/// </summary>
		static Delegate? cb_Reflow_IFZ;

		static Delegate GetReflow_IFZHandler ()
		{
			if (cb_Reflow_IFZ == null)
				cb_Reflow_IFZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIFZ_L) n_Reflow_IFZ);
			return cb_Reflow_IFZ;
		}

		/// <summary>
		/// Entry point when Java calls Reflow(int, float, boolean) on an object with a C# peer. The
		/// Java reference is mapped to its wrapper without taking ownership, and the C# method,
		/// possibly an override, runs. ToLocalJniHandle then turns the Bitmap into a local
		/// reference that Java can receive as the return value.
		/// </summary>
		static IntPtr n_Reflow_IFZ (IntPtr jnienv, IntPtr native__this, int w, float scale, bool render_images)
		{
			global::Com.Lormevik.View.GLPage? __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLPage> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Reflow (w, scale, render_images));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='Reflow' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='float'] and parameter[3][@type='int']]"
		[global::Android.Runtime.Register ("Reflow", "(IFI)Lcom/lormevik/view/GLReflowCanvas;", "GetReflow_IFIHandler")]
		public virtual unsafe global::Com.Lormevik.View.GLReflowCanvas? Reflow (int w, float scale, int gap)
		{
			// In the (IFI) overload the third argument is an int gap and the result is a
			// GLReflowCanvas instead of a Bitmap. Its key, cache and handler are kept apart from
			// the (IFZ) overload so each resolves its own Java method.
			const string __id = "Reflow.(IFI)Lcom/lormevik/view/GLReflowCanvas;";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = new global::Java.Interop.JniArgumentValue (w);
				__args [1] = new global::Java.Interop.JniArgumentValue (scale);
				__args [2] = new global::Java.Interop.JniArgumentValue (gap);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLReflowCanvas> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// A separate cache from cb_Reflow_IFZ, because each Java overload needs a delegate of its
		/// own marshalling shape: _JniMarshal_PPIFI_L here, _JniMarshal_PPIFZ_L there.
		/// </summary>
		static Delegate? cb_Reflow_IFI;

		static Delegate GetReflow_IFIHandler ()
		{
			if (cb_Reflow_IFI == null)
				cb_Reflow_IFI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIFI_L) n_Reflow_IFI);
			return cb_Reflow_IFI;
		}

		/// <summary>
		/// Takes the same route as n_Reflow_IFZ, passing gap through and returning the canvas to
		/// Java as a local reference.
		/// </summary>
		static IntPtr n_Reflow_IFI (IntPtr jnienv, IntPtr native__this, int w, float scale, int gap)
		{
			global::Com.Lormevik.View.GLPage? __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLPage> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Reflow (w, scale, gap));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='ToDIBX' and count(parameter)=1 and parameter[1][@type='float']]"
		[global::Android.Runtime.Register ("ToDIBX", "(F)F", "")]
		public unsafe float ToDIBX (float x)
		{
			// ToDIBX, ToDIBY and ToPDFSize each send one float to Java and return one float. Only
			// the value crosses JNI; the calculation happens in the Java class.
			const string __id = "ToDIBX.(F)F";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (x);
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, __args);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='ToDIBY' and count(parameter)=1 and parameter[1][@type='float']]"
		[global::Android.Runtime.Register ("ToDIBY", "(F)F", "")]
		public unsafe float ToDIBY (float y)
		{
			const string __id = "ToDIBY.(F)F";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (y);
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, __args);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='ToPDFSize' and count(parameter)=1 and parameter[1][@type='float']]"
		[global::Android.Runtime.Register ("ToPDFSize", "(F)F", "")]
		public unsafe float ToPDFSize (float val)
		{
			// ToPDFSize takes one value and no scroll offset, unlike ToPDFX and ToPDFY.
			const string __id = "ToPDFSize.(F)F";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (val);
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, __args);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='ToPDFX' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='float']]"
		[global::Android.Runtime.Register ("ToPDFX", "(FF)F", "")]
		public unsafe float ToPDFX (float x, float scrollx)
		{
			// ToPDFX and ToPDFY take a second float, scrollx or scrolly, after the coordinate.
			// Both are sent to Java in that order, as the (FF)F key says.
			const string __id = "ToPDFX.(FF)F";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (x);
				__args [1] = new global::Java.Interop.JniArgumentValue (scrollx);
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, __args);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='ToPDFY' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='float']]"
		[global::Android.Runtime.Register ("ToPDFY", "(FF)F", "")]
		public unsafe float ToPDFY (float y, float scrolly)
		{
			const string __id = "ToPDFY.(FF)F";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (y);
				__args [1] = new global::Java.Interop.JniArgumentValue (scrolly);
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, __args);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='gl_alloc' and count(parameter)=0]"
		[global::Android.Runtime.Register ("gl_alloc", "()V", "")]
		protected unsafe void Gl_alloc ()
		{
			// Gl_alloc takes no arguments, so null is passed in place of an argument buffer.
			const string __id = "gl_alloc.()V";
			try {
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='gl_draw' and count(parameter)=7 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='com.lormevik.view.GLThread'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='int']]"
		[global::Android.Runtime.Register ("gl_draw", "(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;IIIII)V", "")]
		public unsafe void Gl_draw (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10, global::Com.Lormevik.View.GLThread? thread, int def_text, int orgx, int orgy, int w, int h)
		{
			// gl_draw, gl_draw2 and gl_draw_curl share one JNI signature: a GL10, a GLThread and
			// five ints. Only the method name in each key tells them apart, so copying a key
			// between them would call the wrong Java method.
			const string __id = "gl_draw.(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;IIIII)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [7];
				// A null gl10 or thread reaches Java as a null reference; neither is checked on
				// this side.
				__args [0] = new global::Java.Interop.JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((thread == null) ? IntPtr.Zero : ((global::Java.Lang.Object) thread).Handle);
				__args [2] = new global::Java.Interop.JniArgumentValue (def_text);
				__args [3] = new global::Java.Interop.JniArgumentValue (orgx);
				__args [4] = new global::Java.Interop.JniArgumentValue (orgy);
				__args [5] = new global::Java.Interop.JniArgumentValue (w);
				__args [6] = new global::Java.Interop.JniArgumentValue (h);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				// Both wrappers stay reachable until the Java call has finished, so the garbage
				// collector cannot release their handles mid-call.
				GC.KeepAlive (gl10);
				GC.KeepAlive (thread);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='gl_draw2' and count(parameter)=7 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='com.lormevik.view.GLThread'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='int']]"
		[global::Android.Runtime.Register ("gl_draw2", "(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;IIIII)V", "")]
		public unsafe void Gl_draw2 (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10, global::Com.Lormevik.View.GLThread? thread, int def_text, int orgx, int orgy, int w, int h)
		{
			// gl_draw2 takes the same arguments in the same order as gl_draw; only the Java method
			// it reaches differs.
			const string __id = "gl_draw2.(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;IIIII)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [7];
				__args [0] = new global::Java.Interop.JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((thread == null) ? IntPtr.Zero : ((global::Java.Lang.Object) thread).Handle);
				__args [2] = new global::Java.Interop.JniArgumentValue (def_text);
				__args [3] = new global::Java.Interop.JniArgumentValue (orgx);
				__args [4] = new global::Java.Interop.JniArgumentValue (orgy);
				__args [5] = new global::Java.Interop.JniArgumentValue (w);
				__args [6] = new global::Java.Interop.JniArgumentValue (h);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (gl10);
				GC.KeepAlive (thread);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='gl_draw_curl' and count(parameter)=7 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='com.lormevik.view.GLThread'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='int']]"
		[global::Android.Runtime.Register ("gl_draw_curl", "(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;IIIII)V", "")]
		public unsafe void Gl_draw_curl (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10, global::Com.Lormevik.View.GLThread? thread, int def_text, int shadow_text, int type, int x, int y)
		{
			// For gl_draw_curl the five ints are def_text, shadow_text, type, x and y, in that
			// order. This differs from the orgx, orgy, w, h layout of gl_draw, although the JNI
			// signature is identical.
			const string __id = "gl_draw_curl.(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;IIIII)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [7];
				__args [0] = new global::Java.Interop.JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((thread == null) ? IntPtr.Zero : ((global::Java.Lang.Object) thread).Handle);
				__args [2] = new global::Java.Interop.JniArgumentValue (def_text);
				__args [3] = new global::Java.Interop.JniArgumentValue (shadow_text);
				__args [4] = new global::Java.Interop.JniArgumentValue (type);
				__args [5] = new global::Java.Interop.JniArgumentValue (x);
				__args [6] = new global::Java.Interop.JniArgumentValue (y);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (gl10);
				GC.KeepAlive (thread);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='gl_end' and count(parameter)=2 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='com.lormevik.view.GLThread']]"
		[global::Android.Runtime.Register ("gl_end", "(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;)V", "")]
		public unsafe void Gl_end (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10, global::Com.Lormevik.View.GLThread? thread)
		{
			// gl_end and gl_end_zoom take only the GL10 and GLThread objects and pass their
			// handles through unchanged.
			const string __id = "gl_end.(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((thread == null) ? IntPtr.Zero : ((global::Java.Lang.Object) thread).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (gl10);
				GC.KeepAlive (thread);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='gl_end_zoom' and count(parameter)=2 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='com.lormevik.view.GLThread']]"
		[global::Android.Runtime.Register ("gl_end_zoom", "(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;)V", "")]
		public unsafe void Gl_end_zoom (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10, global::Com.Lormevik.View.GLThread? thread)
		{
			// Takes the same argument pair as gl_end, and both objects are kept alive until the
			// call returns.
			const string __id = "gl_end_zoom.(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((thread == null) ? IntPtr.Zero : ((global::Java.Lang.Object) thread).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (gl10);
				GC.KeepAlive (thread);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='gl_layout' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("gl_layout", "(II)V", "")]
		protected unsafe void Gl_layout (int w, int h)
		{
			// Two protected, nonvirtual gl_layout overloads, told apart in Java by their
			// signatures (II)V and (IIF)V. A C# subclass can call them but cannot override them.
			const string __id = "gl_layout.(II)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (w);
				__args [1] = new global::Java.Interop.JniArgumentValue (h);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='gl_layout' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='float']]"
		[global::Android.Runtime.Register ("gl_layout", "(IIF)V", "")]
		protected unsafe void Gl_layout (int x, int y, float scale)
		{
			// Three-argument form: two ints and a float, sent in the order x, y, scale.
			const string __id = "gl_layout.(IIF)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = new global::Java.Interop.JniArgumentValue (x);
				__args [1] = new global::Java.Interop.JniArgumentValue (y);
				__args [2] = new global::Java.Interop.JniArgumentValue (scale);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='gl_render' and count(parameter)=2 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='com.lormevik.view.GLThread']]"
		[global::Android.Runtime.Register ("gl_render", "(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;)V", "")]
		public unsafe void Gl_render (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10, global::Com.Lormevik.View.GLThread? thread)
		{
			// gl_render takes the same GL10 and GLThread pair as gl_end. It is public, unlike
			// gl_zoom_start.
			const string __id = "gl_render.(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((thread == null) ? IntPtr.Zero : ((global::Java.Lang.Object) thread).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (gl10);
				GC.KeepAlive (thread);
			}
		}

		/// <summary>
		/// Cached delegate through which Java's gl_set_dirty reaches a C# override of Gl_set_dirty.
		/// </summary>
		static Delegate? cb_gl_set_dirty;

		static Delegate GetGl_set_dirtyHandler ()
		{
			// The cast to _JniMarshal_PP_V fixes the shape Java calls: no arguments beyond the
			// environment and object, and a void result. The delegate is created once and then
			// reused.
			if (cb_gl_set_dirty == null)
				cb_gl_set_dirty = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Gl_set_dirty);
			return cb_gl_set_dirty;
		}

		static void n_Gl_set_dirty (IntPtr jnienv, IntPtr native__this)
		{
			// Maps Java's object reference to the C# wrapper without taking ownership and calls
			// the virtual Gl_set_dirty on it.
			global::Com.Lormevik.View.GLPage? __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLPage> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Gl_set_dirty ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='gl_set_dirty' and count(parameter)=0]"
		[global::Android.Runtime.Register ("gl_set_dirty", "()V", "GetGl_set_dirtyHandler")]
		protected virtual unsafe void Gl_set_dirty ()
		{
			// A void, no-argument call; passing null for the argument buffer matches the empty ()V
			// signature.
			const string __id = "gl_set_dirty.()V";
			try {
				// Unlike the drawing and layout calls, this one is virtual, so a Java subclass's
				// gl_set_dirty runs if one exists.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='gl_sync' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		[global::Android.Runtime.Register ("gl_sync", "(IIII)V", "")]
		public unsafe void Gl_sync (int orgx, int orgy, int w, int h)
		{
			// gl_sync passes orgx, orgy, w and h as four ints, the (IIII)V in its key. This is the
			// same order gl_draw uses for its last four ints.
			const string __id = "gl_sync.(IIII)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [4];
				__args [0] = new global::Java.Interop.JniArgumentValue (orgx);
				__args [1] = new global::Java.Interop.JniArgumentValue (orgy);
				__args [2] = new global::Java.Interop.JniArgumentValue (w);
				__args [3] = new global::Java.Interop.JniArgumentValue (h);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='gl_zoom_start' and count(parameter)=2 and parameter[1][@type='javax.microedition.khronos.opengles.GL10'] and parameter[2][@type='com.lormevik.view.GLThread']]"
		[global::Android.Runtime.Register ("gl_zoom_start", "(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;)V", "")]
		protected unsafe void Gl_zoom_start (global::Javax.Microedition.Khronos.Opengles.IGL10? gl10, global::Com.Lormevik.View.GLThread? thread)
		{
			// Protected and nonvirtual: subclasses may call gl_zoom_start, and it always runs
			// GLPage's own Java implementation.
			const string __id = "gl_zoom_start.(Ljavax/microedition/khronos/opengles/GL10;Lcom/lormevik/view/GLThread;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue ((gl10 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gl10).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((thread == null) ? IntPtr.Zero : ((global::Java.Lang.Object) thread).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (gl10);
				GC.KeepAlive (thread);
			}
		}

		/// <summary>
		/// Cached delegate for Java calls to vFinished, created by GetVFinishedHandler on first
		/// request.
		/// </summary>
		static Delegate? cb_vFinished;

		static Delegate GetVFinishedHandler ()
		{
			if (cb_vFinished == null)
				cb_vFinished = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_VFinished);
			return cb_vFinished;
		}

		/// <summary>
		/// Bridge for Java calls to vFinished. It finds the C# wrapper for the Java object and
		/// returns the boolean from its VFinished, which may be an override.
		/// </summary>
		static bool n_VFinished (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.View.GLPage? __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.View.GLPage> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.VFinished ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.view']/class[@name='GLPage']/method[@name='vFinished' and count(parameter)=0]"
		[global::Android.Runtime.Register ("vFinished", "()Z", "GetVFinishedHandler")]
		public virtual unsafe bool VFinished ()
		{
			// ()Z means no arguments and a boolean result, read through the Boolean variant of the
			// invoke call.
			const string __id = "vFinished.()Z";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			} finally {
			}
		}
	}
}
