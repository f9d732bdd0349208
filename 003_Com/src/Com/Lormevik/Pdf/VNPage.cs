/*
 * Binds the Java class com/lormevik/pdf/VNPage and its nested VNPageListener interface for managed
 * code. No Java methods of VNPage are bound here, so a wrapper only holds the Java object and
 * passes it back.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	[global::Android.Runtime.Register ("com/lormevik/pdf/VNPage", DoNotGenerateAcw=true)]
	public class VNPage : global::Java.Lang.Object {

		/// <summary>
		/// Implemented by the render thread (VThread) to hear from pages being rendered.
		/// </summary>
		[Register ("com/lormevik/pdf/VNPage$VNPageListener", "", "")]
		public partial interface IVNPageListener : IJavaObject, IJavaPeerable {
		}

		/// <summary>
		/// JniPeerMembers and ThresholdClass both read from this; it names the same Java class as
		/// the Register attribute.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/pdf/VNPage", typeof (VNPage));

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
		/// Used when Java hands a VNPage to managed code; there is no public constructor, so C#
		/// code cannot create one itself.
		/// </summary>
		protected VNPage (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
