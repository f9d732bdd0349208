/*
 * Wraps a Java PDF document. A caller constructs an empty Document, opens PDF bytes with OpenMem,
 * then reads page count and sizes or fetches Page wrappers by index, and finally calls Close. Each
 * method builds its JNI arguments on the stack and calls the Java method non-virtually through
 * _members, keyed by name and signature.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	/// <summary>
	/// Binds the Java PDF document class: opens a PDF from memory, measures its pages and hands out
	/// Page objects. Page numbers are 0-based.
	/// </summary>
	[global::Android.Runtime.Register ("com/lormevik/pdf/Document", DoNotGenerateAcw=true)]
	public class Document : global::Java.Lang.Object {

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/Document", typeof (Document));

		/// <summary>
		/// Raw JNI handle of the Java class, for use by other bindings.
		/// </summary>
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

		protected Document (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register (".ctor", "()V", "")]
		public unsafe Document () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "()V";
			// A non-zero handle means a Java object is already attached, so no second one is
			// created.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;
			// StartCreateInstance obtains the Java object and SetHandle takes over its local
			// reference before FinishCreateInstance completes construction; the handle must be set
			// before the finish step.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		public unsafe int PageCount {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.pdf']/class[@name='Document']/method[@name='GetPageCount' and count(parameter)=0]"
			[Register ("GetPageCount", "()I", "")]
			get {
				const string __id = "GetPageCount.()I";
				// Non-virtual call: Document's own Java GetPageCount runs, not an override in a
				// Java subclass.
				return _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
			}
		}

		/// <summary>
		/// Opens the PDF held in data; password may be null. Returns 0 on success, a negative error
		/// code otherwise.
		/// </summary>
		[Register ("OpenMem", "([BLjava/lang/String;)I", "")]
		public unsafe int OpenMem (byte[]? data, string? password)
		{
			const string __id = "OpenMem.([BLjava/lang/String;)I";
			// NewArray copies the whole managed array into a new Java byte array, so a large PDF
			// is held twice while this call runs.
			IntPtr native_data = JNIEnv.NewArray (data);
			IntPtr native_password = JNIEnv.NewString (password);
			try {
				// The two argument slots live on the stack and are valid only during this call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_data);
				__args [1] = new JniArgumentValue (native_password);
				return _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, __args);
			} finally {
				// Deleted in finally so both local references are released even if the Java call
				// throws.
				JNIEnv.DeleteLocalRef (native_data);
				JNIEnv.DeleteLocalRef (native_password);
			}
		}

		[Register ("GetPageWidth", "(I)F", "")]
		public unsafe float GetPageWidth (int pageno)
		{
			const string __id = "GetPageWidth.(I)F";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// pageno is passed as a Java int, and the width comes back as a Java float.
			__args [0] = new JniArgumentValue (pageno);
			return _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, __args);
		}

		[Register ("GetPageHeight", "(I)F", "")]
		public unsafe float GetPageHeight (int pageno)
		{
			const string __id = "GetPageHeight.(I)F";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (pageno);
			return _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, __args);
		}

		[Register ("GetPage", "(I)Lcom/lormevik/pdf/Page;", "")]
		public unsafe global::Com.Lormevik.Pdf.Page? GetPage (int pageno)
		{
			const string __id = "GetPage.(I)Lcom/lormevik/pdf/Page;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (pageno);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
			// GetObject yields the managed Page peer for the returned reference and releases the
			// local reference; a Java null gives null.
			return global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Page> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("Close", "()V", "")]
		public unsafe void Close ()
		{
			const string __id = "Close.()V";
			// Close takes no arguments, so null is passed as the argument pointer.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}
	}
}
