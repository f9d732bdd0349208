/*
 * Exposes a Java build-configuration class to managed code: BuildType and LibraryPackageName are
 * C# constants, while Debug is read from the Java static field on each access. C# constants are
 * copied into the code of every assembly that uses them, so changing them takes effect only once
 * those callers are rebuilt. Peer members resolve through the static _members table keyed by the
 * Java class path.
 */
using System;
using Android.Runtime;
using Java.Interop;

#pragma warning disable 1591

		namespace Com.Lormevik.Viewlib {
	// Metadata.xml XPath class reference: path="/package[@name='com.lormevik.viewlib']/class[@name='BuildConfig']"
	[global::Android.Runtime.Register ("com/lormevik/viewlib/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/package[@name='com.lormevik.viewlib']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
		[global::Android.Runtime.Register ("BUILD_TYPE")]
		public const string BuildType = (string) "debug";

		// This field needs custom marshaling
		// Metadata.xml XPath field reference: path="/package[@name='com.lormevik.viewlib']/class[@name='BuildConfig']/field[@name='DEBUG']"
		[global::Android.Runtime.Register ("DEBUG")]
		public static bool Debug {
			// Unlike the two constants, this is read from the loaded Java class at run time
			// through the "DEBUG.Z" boolean field; there is no setter.
			get {
				return _members.StaticFields.GetBooleanValue ("DEBUG.Z");
			}
		}

		// Metadata.xml XPath field reference: path="/package[@name='com.lormevik.viewlib']/class[@name='BuildConfig']/field[@name='LIBRARY_PACKAGE_NAME']"
		[global::Android.Runtime.Register ("LIBRARY_PACKAGE_NAME")]
		public const string LibraryPackageName = (string) "com.lormevik.viewlib";

		/// <summary>
		/// Table used for the DEBUG field read and the no-argument constructor; its class path must
		/// match the Java class.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members =  new XAPeerMembers ("com/lormevik/viewlib/BuildConfig", typeof (BuildConfig));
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
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1004:AvoidParameterNameDifferencesForOverrides", Justification = "Mismatch from Android API definition")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference without running a Java constructor; being internal, it
		/// cannot be called from other assemblies.
		/// </summary>
		internal BuildConfig (nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/package[@name='com.lormevik.viewlib']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe BuildConfig () : base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java side already created this object, so no second
			// instance is made.
			if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
				return;

			// No arguments, so null is passed for the argument buffer, matching the "()V"
			// signature.
			global::Java.Interop.JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
			SetHandle (o.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}
	}
}
