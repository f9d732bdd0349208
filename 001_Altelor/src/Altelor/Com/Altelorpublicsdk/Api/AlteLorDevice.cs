/*
 * Wraps a Java device object so managed code can read its MAC address and name. Each property
 * looks up the Java method in the shared _members table, keyed by name and signature, and invokes
 * it on this object's Java reference. No public constructor is bound, so instances come only
 * through the protected handle constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Altelor.Com.Altelorpublicsdk.Api
{
	/// <summary>
	/// Binds the Java class for one pedal found by a scan. The SDK hands out one Java object per
	/// device, so two peers of the same device compare equal.
	/// </summary>
	[global::Android.Runtime.Register ("altelor/com/altelorpublicsdk/api/AlteLorDevice", DoNotGenerateAcw=true)]
	public class AlteLorDevice : global::Java.Lang.Object
	{
		/// <summary>
		/// Caches the Java class reference and method IDs for this binding; every member below goes
		/// through it, so the class path must match the Java class exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("altelor/com/altelorpublicsdk/api/AlteLorDevice", typeof (AlteLorDevice));

		/// <summary>
		/// Raw JNI handle of the Java class, for other bindings in this assembly.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java object; transfer says whether this peer
		/// takes over the JNI reference.
		/// </summary>
		protected AlteLorDevice (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		public virtual unsafe string? MacAddress {
			// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorDevice']/method[@name='getMacAddress' and count(parameter)=0]"
			[Register ("getMacAddress", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getMacAddress.()Ljava/lang/String;";
				// Calls through the virtual path, so a Java subclass override of getMacAddress
				// runs. GetString turns the returned local reference into a managed string and
				// releases it, and a Java null gives null, hence string?.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public virtual unsafe string? Name {
			// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorDevice']/method[@name='getName' and count(parameter)=0]"
			[Register ("getName", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getName.()Ljava/lang/String;";
				// Same call-and-release pattern as MacAddress; the key must match the Java name
				// and signature exactly or the method lookup fails.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
