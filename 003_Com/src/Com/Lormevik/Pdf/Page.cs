/*
 * Lets managed code call two methods of a Java page object. Each wrapper looks up the method by
 * name and JNI signature through the shared peer members, then invokes it on the Java instance
 * this object wraps. Arguments cross as JNI handles, and results come back as a Java boolean or as
 * a managed float array.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	/// <summary>
	/// Binds the Java page class: one page of an open Document, rendered into a Bitmap through a
	/// Matrix that maps PDF points to bitmap pixels.
	/// </summary>
	[global::Android.Runtime.Register ("com/lormevik/pdf/Page", DoNotGenerateAcw=true)]
	public class Page : global::Java.Lang.Object {

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/Page", typeof (Page));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Only this protected constructor exists, so a Page reaches managed code by wrapping a
		/// reference that Java hands back.
		/// </summary>
		protected Page (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register ("RenderToBmp", "(Landroid/graphics/Bitmap;Lcom/lormevik/pdf/Matrix;)Z", "")]
		public unsafe bool RenderToBmp (global::Android.Graphics.Bitmap? bitmap, global::Com.Lormevik.Pdf.Matrix? mat)
		{
			const string __id = "RenderToBmp.(Landroid/graphics/Bitmap;Lcom/lormevik/pdf/Matrix;)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null bitmap or matrix is sent as IntPtr.Zero, which Java sees as null.
				__args [0] = new JniArgumentValue ((bitmap == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bitmap).Handle);
				__args [1] = new JniArgumentValue ((mat == null) ? IntPtr.Zero : ((global::Java.Lang.Object) mat).Handle);
				// Nonvirtual means Page's own Java method runs even when the Java object belongs
				// to a subclass that overrides it.
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, __args);
			} finally {
				// Keeps both wrappers reachable until Java returns, so their handles stay valid
				// for the whole call.
				global::System.GC.KeepAlive (bitmap);
				global::System.GC.KeepAlive (mat);
			}
		}

		/// <summary>
		/// The crop box in PDF points as [left, top, right, bottom], measured from the top-left
		/// corner of the page.
		/// </summary>
		[Register ("GetCropBox", "()[F", "")]
		public unsafe float[]? GetCropBox ()
		{
			const string __id = "GetCropBox.()[F";
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
			// TransferLocalRef hands the returned local reference to GetArray, which releases it
			// after filling the managed float[].
			return (float[]?) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (float));
		}
	}
}
