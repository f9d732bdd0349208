/*
 * Declares the managed shape of the SDK's Java callback interface. Each member's Register
 * attribute ties it to a Java method name and JNI signature. It also names the handler on
 * IAlteLorCallbackInvoker, in assembly Altelor, that routes a Java-side call into a managed
 * implementation. A managed member can be renamed only while its Register data stays the same.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Altelor.Com.Altelorpublicsdk.Interfaces
{
	/// <summary>
	/// The Java interface AlteLorCallback, through which the SDK reports scans, connections, pedal
	/// presses, battery level and charge state. Java objects that implement it are wrapped by
	/// IAlteLorCallbackInvoker; managed classes implement it directly.
	/// </summary>
	// Metadata.xml XPath interface reference: path="/api/package[@name='altelor.com.altelorpublicsdk.interfaces']/interface[@name='AlteLorCallback']"
	[Register ("altelor/com/altelorpublicsdk/interfaces/AlteLorCallback", "", "Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallbackInvoker")]
	public partial interface IAlteLorCallback : IJavaObject, IJavaPeerable {
		/// <summary>
		/// (I)V means one Java int argument and no return value.
		/// </summary>
		[Register ("batteryLevel", "(I)V", "GetBatteryLevel_IHandler:Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallbackInvoker, Altelor")]
		void BatteryLevel (int p0);

		/// <summary>
		/// The $ in the signature marks a nested Java class, bound here as AlteLorAPI.ChargeState.
		/// </summary>
		[Register ("chargeState", "(Laltelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState;)V", "GetChargeState_Laltelor_com_altelorpublicsdk_api_AlteLorAPI_ChargeState_Handler:Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallbackInvoker, Altelor")]
		void ChargeState (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState p0);

		[Register ("deviceConnected", "(Laltelor/com/altelorpublicsdk/api/AlteLorDevice;)V", "GetDeviceConnected_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Handler:Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallbackInvoker, Altelor")]
		void DeviceConnected (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice p0);

		/// <summary>
		/// ()V takes no arguments, so the handler name carries no parameter suffix.
		/// </summary>
		[Register ("deviceDisconnected", "()V", "GetDeviceDisconnectedHandler:Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallbackInvoker, Altelor")]
		void DeviceDisconnected ();

		/// <summary>
		/// Takes a device object plus a Java boolean; the handler name encodes both parameter
		/// types, ending in Z for the boolean.
		/// </summary>
		[Register ("deviceFound", "(Laltelor/com/altelorpublicsdk/api/AlteLorDevice;Z)V", "GetDeviceFound_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ZHandler:Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallbackInvoker, Altelor")]
		void DeviceFound (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice p0, bool p1);

		[Register ("error", "(I)V", "GetError_IHandler:Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallbackInvoker, Altelor")]
		void Error (int p0);

		/// <summary>
		/// Six Java booleans, passed in declaration order p0 to p5; the signature and the handler
		/// name must both list all six.
		/// </summary>
		[Register ("event", "(ZZZZZZ)V", "GetEvent_ZZZZZZHandler:Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallbackInvoker, Altelor")]
		void Event (bool p0, bool p1, bool p2, bool p3, bool p4, bool p5);

		[Register ("scanning", "()V", "GetScanningHandler:Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallbackInvoker, Altelor")]
		void Scanning ();
	}
}
