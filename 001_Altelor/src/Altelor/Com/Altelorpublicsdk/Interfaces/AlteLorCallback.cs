/*
 * Binds the library's Java AlteLorCallback type for .NET. AlteLorCallback holds integer error
 * codes 1 to 8 (for example ErrorBondFailed = 1 and ErrorChargingState = 8), and
 * AlteLorCallbackConsts is an obsolete alias of it that cannot be used. IAlteLorCallbackInvoker
 * wraps a Java object that implements the callback and carries calls both ways. Its public methods
 * look up a Java method ID on first use and call it through JNI. Its static n_ methods, reached
 * through delegates that the Get...Handler methods cache, turn incoming Java calls into calls on
 * the managed IAlteLorCallback peer.
 */
using System;
using Android.Runtime;

#pragma warning disable 1591

namespace Altelor.Com.Altelorpublicsdk.Interfaces {
	/// <java-name>
	/// altelor/com/altelorpublicsdk/interfaces/AlteLorCallback
	/// </java-name>
	[global::Android.Runtime.Register ("altelor/com/altelorpublicsdk/interfaces/AlteLorCallback", DoNotGenerateAcw=true)]
	public abstract class AlteLorCallback : global::Java.Lang.Object {
		/// <java-name>
		/// ERROR_BATTERY_LEVEL
		/// </java-name>
		[global::Android.Runtime.Register ("ERROR_BATTERY_LEVEL")]
		public const int ErrorBatteryLevel = (int) 7;

		/// <java-name>
		/// ERROR_BLUETOOTH_NOT_ENABLED
		/// </java-name>
		[global::Android.Runtime.Register ("ERROR_BLUETOOTH_NOT_ENABLED")]
		public const int ErrorBluetoothNotEnabled = (int) 4;

		/// <java-name>
		/// ERROR_BOND_FAILED
		/// </java-name>
		[global::Android.Runtime.Register ("ERROR_BOND_FAILED")]
		public const int ErrorBondFailed = (int) 1;

		/// <java-name>
		/// ERROR_CHARGING_STATE
		/// </java-name>
		[global::Android.Runtime.Register ("ERROR_CHARGING_STATE")]
		public const int ErrorChargingState = (int) 8;

		/// <java-name>
		/// ERROR_CONNECTION
		/// </java-name>
		[global::Android.Runtime.Register ("ERROR_CONNECTION")]
		public const int ErrorConnection = (int) 3;

		/// <java-name>
		/// ERROR_LOCATION_PERMISSION_NOT_ENABLED
		/// </java-name>
		[global::Android.Runtime.Register ("ERROR_LOCATION_PERMISSION_NOT_ENABLED")]
		public const int ErrorLocationPermissionNotEnabled = (int) 5;

		/// <java-name>
		/// ERROR_LOCATION_SERVICES_NOT_ENABLED
		/// </java-name>
		[global::Android.Runtime.Register ("ERROR_LOCATION_SERVICES_NOT_ENABLED")]
		public const int ErrorLocationServicesNotEnabled = (int) 6;

		/// <java-name>
		/// ERROR_SCAN
		/// </java-name>
		[global::Android.Runtime.Register ("ERROR_SCAN")]
		public const int ErrorScan = (int) 2;

		/// <summary>
		/// The internal constructor lets only this assembly derive from the abstract class, so
		/// outside code can use the constants but cannot subclass it.
		/// </summary>
		internal AlteLorCallback ()
		{
		}
	}

	/// <summary>
	/// Obsolete with error set to true, so any reference to this type fails to compile. The private
	/// constructor also stops anything from deriving from it.
	/// </summary>
	[global::Android.Runtime.Register ("altelor/com/altelorpublicsdk/interfaces/AlteLorCallback", DoNotGenerateAcw=true)]
	[global::System.Obsolete ("Use the 'AlteLorCallback' type. This type will be removed in a future release.", true)]
	public abstract class AlteLorCallbackConsts : global::Altelor.Com.Altelorpublicsdk.Interfaces.AlteLorCallback {
		AlteLorCallbackConsts ()
		{
		}
	}

	/// <summary>
	/// Wraps a Java object that implements AlteLorCallback, so .NET code can call it through
	/// IAlteLorCallback. It shares its Java name with the constants class above.
	/// </summary>
	[global::Android.Runtime.Register ("altelor/com/altelorpublicsdk/interfaces/AlteLorCallback", DoNotGenerateAcw=true)]
	internal class IAlteLorCallbackInvoker : global::Java.Lang.Object, global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback {

		/// <summary>
		/// Keyed to the Java interface name, not to any concrete class. It backs java_class_ref,
		/// which Validate checks against.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("altelor/com/altelorpublicsdk/interfaces/AlteLorCallback", typeof (IAlteLorCallbackInvoker));

		static IntPtr java_class_ref {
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
			// Returns the concrete runtime class of the wrapped object, held in class_ref, rather
			// than the interface class held in _members.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the wrapped object's own Java class. The constructor creates it and
		/// Dispose deletes it. Every method ID below is resolved against it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Converts a raw JNI handle into the managed IAlteLorCallback through
		/// Java.Lang.Object.GetObject. transfer states who owns the handle afterwards.
		/// </summary>
		public static global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor argument, so it fires before any wrapper state exists.
		/// If the Java object does not implement the interface, it throws InvalidCastException
		/// naming the object's real Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
				            global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "altelor.com.altelorpublicsdk.interfaces.AlteLorCallback"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The global reference is deleted at most once. Zeroing it afterwards makes a repeated
			// Dispose a no-op instead of a second DeleteGlobalRef.
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Handle is already set by the base constructor at this point. GetObjectClass returns a
		/// local reference, which is valid only in the current JNI frame, so it is promoted to a
		/// global reference for class_ref and the local one is freed at once.
		/// </summary>
		public IAlteLorCallbackInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Static cache shared by all instances. It holds the delegate that carries a Java
		/// batteryLevel call into n_BatteryLevel_I.
		/// </summary>
		static Delegate cb_batteryLevel_I;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate on the first call and returns the cached one after that.
		/// JNINativeWrapper.CreateDelegate wraps n_BatteryLevel_I so it can be called from the JNI
		/// side.
		/// </summary>
		static Delegate GetBatteryLevel_IHandler ()
		{
			if (cb_batteryLevel_I == null)
				cb_batteryLevel_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_BatteryLevel_I);
			return cb_batteryLevel_I;
		}

		/// <summary>
		/// Java-to-managed direction. DoNotTransfer is used because the JNI caller still owns the
		/// reference to the Java object. The int is forwarded to the managed peer unchanged.
		/// </summary>
		static void n_BatteryLevel_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BatteryLevel (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method-ID cache. IntPtr.Zero means the ID has not been looked up yet.
		/// </summary>
		IntPtr id_batteryLevel_I;
		public unsafe void BatteryLevel (int p0)
		{
			// The first call looks up "batteryLevel" with signature "(I)V" on class_ref, and later
			// calls reuse the cached ID.
			if (id_batteryLevel_I == IntPtr.Zero)
				id_batteryLevel_I = JNIEnv.GetMethodID (class_ref, "batteryLevel", "(I)V");
			// The argument array lives on the stack only for this call. Its length must match the
			// one parameter in the "(I)V" signature.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_batteryLevel_I, __args);
		}

		static Delegate cb_chargeState_Laltelor_com_altelorpublicsdk_api_AlteLorAPI_ChargeState_;
#pragma warning disable 0169
		static Delegate GetChargeState_Laltelor_com_altelorpublicsdk_api_AlteLorAPI_ChargeState_Handler ()
		{
			if (cb_chargeState_Laltelor_com_altelorpublicsdk_api_AlteLorAPI_ChargeState_ == null)
				cb_chargeState_Laltelor_com_altelorpublicsdk_api_AlteLorAPI_ChargeState_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ChargeState_Laltelor_com_altelorpublicsdk_api_AlteLorAPI_ChargeState_);
			return cb_chargeState_Laltelor_com_altelorpublicsdk_api_AlteLorAPI_ChargeState_;
		}

		static void n_ChargeState_Laltelor_com_altelorpublicsdk_api_AlteLorAPI_ChargeState_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The ChargeState argument is wrapped with DoNotTransfer, because the caller still
			// owns the reference.
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState p0 = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ChargeState (p0);
		}
#pragma warning restore 0169

		IntPtr id_chargeState_Laltelor_com_altelorpublicsdk_api_AlteLorAPI_ChargeState_;
		public unsafe void ChargeState (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState p0)
		{
			if (id_chargeState_Laltelor_com_altelorpublicsdk_api_AlteLorAPI_ChargeState_ == IntPtr.Zero)
				id_chargeState_Laltelor_com_altelorpublicsdk_api_AlteLorAPI_ChargeState_ = JNIEnv.GetMethodID (class_ref, "chargeState", "(Laltelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState;)V");
			JValue* __args = stackalloc JValue [1];
			// A null argument is sent to Java as a null reference (IntPtr.Zero). Otherwise the
			// wrapper's own handle is passed, and no new reference is created.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_chargeState_Laltelor_com_altelorpublicsdk_api_AlteLorAPI_ChargeState_, __args);
		}

		static Delegate cb_deviceConnected_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_;
#pragma warning disable 0169
		static Delegate GetDeviceConnected_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Handler ()
		{
			if (cb_deviceConnected_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ == null)
				cb_deviceConnected_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DeviceConnected_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_);
			return cb_deviceConnected_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_;
		}

		static void n_DeviceConnected_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same pattern as ChargeState: the Java device reference becomes its managed
			// AlteLorDevice wrapper without taking ownership.
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice p0 = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DeviceConnected (p0);
		}
#pragma warning restore 0169

		IntPtr id_deviceConnected_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_;
		public unsafe void DeviceConnected (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice p0)
		{
			if (id_deviceConnected_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ == IntPtr.Zero)
				id_deviceConnected_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ = JNIEnv.GetMethodID (class_ref, "deviceConnected", "(Laltelor/com/altelorpublicsdk/api/AlteLorDevice;)V");
			JValue* __args = stackalloc JValue [1];
			// A null device is sent to Java as a null reference.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : p0.Handle);
			JNIEnv.CallVoidMethod  (Handle, id_deviceConnected_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_, __args);
		}

		static Delegate cb_deviceDisconnected;
#pragma warning disable 0169
		static Delegate GetDeviceDisconnectedHandler ()
		{
			if (cb_deviceDisconnected == null)
				cb_deviceDisconnected = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_DeviceDisconnected);
			return cb_deviceDisconnected;
		}

		static void n_DeviceDisconnected (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DeviceDisconnected ();
		}
#pragma warning restore 0169

		IntPtr id_deviceDisconnected;
		public void DeviceDisconnected ()
		{
			if (id_deviceDisconnected == IntPtr.Zero)
				id_deviceDisconnected = JNIEnv.GetMethodID (class_ref, "deviceDisconnected", "()V");
			// The "()V" signature takes no arguments, so no argument array is built.
			JNIEnv.CallVoidMethod  (Handle, id_deviceDisconnected);
		}

		static Delegate cb_deviceFound_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Z;
#pragma warning disable 0169
		static Delegate GetDeviceFound_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ZHandler ()
		{
			if (cb_deviceFound_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Z == null)
				cb_deviceFound_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool>) n_DeviceFound_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Z);
			return cb_deviceFound_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Z;
		}

		static void n_DeviceFound_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice p0 = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The boolean arrives already converted to a managed bool and is forwarded next to the
			// device.
			__this.DeviceFound (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_deviceFound_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Z;
		public unsafe void DeviceFound (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice p0, bool p1)
		{
			if (id_deviceFound_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Z == IntPtr.Zero)
				id_deviceFound_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Z = JNIEnv.GetMethodID (class_ref, "deviceFound", "(Laltelor/com/altelorpublicsdk/api/AlteLorDevice;Z)V");
			// Slot order must match "(L...AlteLorDevice;Z)V": the device goes in slot 0 and the
			// boolean in slot 1. Swapping them would send a boolean where Java expects an object
			// reference.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : p0.Handle);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_deviceFound_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Z, __args);
		}

		static Delegate cb_error_I;
#pragma warning disable 0169
		static Delegate GetError_IHandler ()
		{
			if (cb_error_I == null)
				cb_error_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_Error_I);
			return cb_error_I;
		}

		static void n_Error_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Error (p0);
		}
#pragma warning restore 0169

		IntPtr id_error_I;
		/// <summary>
		/// The int is passed through as is. Nothing here checks it against the error constants
		/// declared on AlteLorCallback.
		/// </summary>
		public unsafe void Error (int p0)
		{
			if (id_error_I == IntPtr.Zero)
				id_error_I = JNIEnv.GetMethodID (class_ref, "error", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_error_I, __args);
		}

		static Delegate cb_event_ZZZZZZ;
#pragma warning disable 0169
		static Delegate GetEvent_ZZZZZZHandler ()
		{
			if (cb_event_ZZZZZZ == null)
				cb_event_ZZZZZZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool, bool, bool, bool, bool, bool>) n_Event_ZZZZZZ);
			return cb_event_ZZZZZZ;
		}

		static void n_Event_ZZZZZZ (IntPtr jnienv, IntPtr native__this, bool p0, bool p1, bool p2, bool p3, bool p4, bool p5)
		{
			global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Event (p0, p1, p2, p3, p4, p5);
		}
#pragma warning restore 0169

		IntPtr id_event_ZZZZZZ;
		public unsafe void Event (bool p0, bool p1, bool p2, bool p3, bool p4, bool p5)
		{
			if (id_event_ZZZZZZ == IntPtr.Zero)
				id_event_ZZZZZZ = JNIEnv.GetMethodID (class_ref, "event", "(ZZZZZZ)V");
			// Six slots for the six Z in "(ZZZZZZ)V". Slots 0 to 5 carry p0 to p5 in order, so
			// reordering them would silently swap the flags.
			JValue* __args = stackalloc JValue [6];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			__args [4] = new JValue (p4);
			__args [5] = new JValue (p5);
			JNIEnv.CallVoidMethod  (Handle, id_event_ZZZZZZ, __args);
		}

		static Delegate cb_scanning;
#pragma warning disable 0169
		static Delegate GetScanningHandler ()
		{
			if (cb_scanning == null)
				cb_scanning = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Scanning);
			return cb_scanning;
		}

		static void n_Scanning (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Scanning ();
		}
#pragma warning restore 0169

		IntPtr id_scanning;
		public void Scanning ()
		{
			if (id_scanning == IntPtr.Zero)
				id_scanning = JNIEnv.GetMethodID (class_ref, "scanning", "()V");
			// Like DeviceDisconnected, this passes no arguments. The method ID is cached after the
			// first lookup.
			JNIEnv.CallVoidMethod  (Handle, id_scanning);
		}

	}
}
#pragma warning restore 1591
