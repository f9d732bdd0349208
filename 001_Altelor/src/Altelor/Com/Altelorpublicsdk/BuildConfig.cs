/*
 * Exposes the library's Java BuildConfig class to .NET as a managed peer, and copies its build
 * constants into C# constants. The static peer-members table resolves the Java class by its JNI
 * name, and the class handle and threshold properties read from it. The public constructor creates
 * a backing Java object only when no handle is bound yet.
 */
using System;

#pragma warning disable 1591

namespace Altelor.Com.Altelorpublicsdk {
	[global::Android.Runtime.Register ("altelor/com/altelorpublicsdk/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {

		internal static new IntPtr class_ref {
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
		/// One shared table for the JNI class "altelor/com/altelorpublicsdk/BuildConfig".
		/// class_ref, JniPeerMembers, ThresholdClass and ThresholdType all read from it, so they
		/// always refer to the same Java class.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("altelor/com/altelorpublicsdk/BuildConfig", typeof (BuildConfig));

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists. transfer says whether
		/// this wrapper now owns the given reference.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe BuildConfig () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already bound when this runs as part of a derived type or an activation
			// path. Creating a second Java object here would orphan the first one.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			global::Java.Interop.JniObjectReference o;
			// The steps must run in this order. StartCreateInstance yields the new Java reference,
			// and SetHandle binds it with TransferLocalRef so the wrapper owns it. Only then can
			// FinishCreateInstance run the "()V" constructor against this bound wrapper.
			o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
			SetHandle (o.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// These are C# const fields, so the compiler inlines their values into every caller at
		/// build time. Register only maps each one to its Java field name.
		/// </summary>
		[global::Android.Runtime.Register ("APPLICATION_ID")]
		public const string ApplicationId = "altelor.com.altelorpublicsdk";

		[global::Android.Runtime.Register ("BUILD_TYPE")]
		public const string BuildType = "release";

		[global::Android.Runtime.Register ("DEBUG")]
		public const bool Debug = (bool) false;

		[global::Android.Runtime.Register ("FLAVOR")]
		public const string Flavor = "";

		[global::Android.Runtime.Register ("VERSION_CODE")]
		public const int VersionCode = (int) 4;

		[global::Android.Runtime.Register ("VERSION_NAME")]
		public const string VersionName = "1.0.0";
	}
}
#pragma warning restore 1591
