/*
 * Wraps objects of the Java class com/lormevik/util/RDFilesItem. It binds no Java methods, so
 * managed code can only hold such an object, pass it back to Java or use what Java.Lang.Object
 * offers.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Util
{
	[global::Android.Runtime.Register ("com/lormevik/util/RDFilesItem", DoNotGenerateAcw=true)]
	public class RDFilesItem : global::Java.Lang.Object {

		/// <summary>
		/// Created once per type; JniPeerMembers and ThresholdClass take the Java class from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/util/RDFilesItem", typeof (RDFilesItem));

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
		/// The runtime calls this when a Java RDFilesItem reaches managed code; transfer tells the
		/// wrapper whether to take over the given reference.
		/// </summary>
		protected RDFilesItem (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
