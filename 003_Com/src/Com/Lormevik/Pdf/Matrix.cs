/*
 * Wraps a Java matrix built from four floats. The public constructor creates the Java object,
 * while the protected handle constructor wraps one received from Java.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	/// <summary>
	/// Binds the Java matrix class: maps a PDF point (x, y) to (sx * x + x0, sy * y + y0).
	/// </summary>
	[global::Android.Runtime.Register ("com/lormevik/pdf/Matrix", DoNotGenerateAcw=true)]
	public class Matrix : global::Java.Lang.Object {

		/// <summary>
		/// Holds the class path used to find the Java constructor; it must match the Java class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/Matrix", typeof (Matrix));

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

		protected Matrix (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// (FFFF)V means four Java floats and no return value, matching sx, sy, x0, y0 in that
		/// order.
		/// </summary>
		[Register (".ctor", "(FFFF)V", "")]
		public unsafe Matrix (float sx, float sy, float x0, float y0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(FFFF)V";
			// Skips creation when a Java object is already attached to this peer.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;
			// Slot order must follow the signature, slot 0 sx through slot 3 y0; swapping two
			// slots swaps those values on the Java side.
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			__args [0] = new JniArgumentValue (sx);
			__args [1] = new JniArgumentValue (sy);
			__args [2] = new JniArgumentValue (x0);
			__args [3] = new JniArgumentValue (y0);
			// The same __args go to both StartCreateInstance and FinishCreateInstance so the Java
			// constructor receives all four floats.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}
	}
}
