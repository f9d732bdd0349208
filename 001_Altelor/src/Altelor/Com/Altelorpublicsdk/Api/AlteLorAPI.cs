/*
 * Wraps a Java device-connection object, and its two nested Java enums, so C# code can scan for
 * devices, connect, disconnect, query state and request battery and charge updates. Each public
 * member finds the Java method or field by a "name.signature" key in a shared JniPeerMembers cache
 * and calls it through JNI. For the other direction, each virtual member has a static n_ entry
 * point and a lazily cached delegate named in its Register attribute, so Java calls on a managed
 * subclass reach the C# override. The three-argument constructor must create the Java object
 * before any other member is used. GetBatteryLevel, GetChargingState and the subscribe calls all
 * return void, so this wrapper hands back no reading from them.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;


namespace Altelor.Com.Altelorpublicsdk.Api
{
	// Metadata.xml XPath class reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']"
	[global::Android.Runtime.Register ("altelor/com/altelorpublicsdk/api/AlteLorAPI", DoNotGenerateAcw=true)]
	public class AlteLorAPI : global::Java.Lang.Object
	{
		/// <summary>
		/// Caches the JNI class reference and the method and field ids for this Java class, keyed
		/// by the "name.signature" strings that each member passes. class_ref, ThresholdClass,
		/// JniPeerMembers and every instance call read from this one object, so a wrong class path
		/// here breaks all of them at once. The nested enums each keep their own cache.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("altelor/com/altelorpublicsdk/api/AlteLorAPI", typeof (AlteLorAPI));

		/// <summary>
		/// Returns the raw JNI handle of the Java class held by _members. The new modifier hides
		/// the inherited member of the same name, so code that reads AlteLorAPI.class_ref gets this
		/// class and not java.lang.Object.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base Java.Lang.Object machinery this class's cache, so ids are resolved
		/// against the SDK class and not java.lang.Object. The attributes only hide the member from
		/// debugger views and code completion.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The class-side half of the threshold pair; it reports the same handle as class_ref and
		/// works together with ThresholdType below.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			// This reports the bound managed type, letting the runtime tell AlteLorAPI itself
			// apart from managed subclasses of it.
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists, for example when
		/// GetObject&lt;AlteLorAPI&gt; in an n_ callback meets a Java object with no managed peer
		/// yet. transfer says whether the wrapper takes over the passed reference or only borrows
		/// it.
		/// </summary>
		protected AlteLorAPI (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Holds the delegate for the Java-to-managed path of getConnectedDeviceName. Keeping it in
		/// a static field keeps one delegate alive for as long as Java may call through the native
		/// pointer made from it.
		/// </summary>
		static Delegate cb_getConnectedDeviceName;
#pragma warning disable 0169
		/// <summary>
		/// Named as the third Register argument on the getter; the runtime asks for it when it
		/// registers native methods for a managed subclass, and it builds the delegate on the first
		/// request only.
		/// </summary>
		static Delegate GetGetConnectedDeviceNameHandler ()
		{
			// CreateDelegate wraps n_GetConnectedDeviceName so that an exception thrown in the
			// override goes through the runtime's unhandled-exception handling instead of
			// unwinding across the JNI boundary.
			if (cb_getConnectedDeviceName == null)
				cb_getConnectedDeviceName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetConnectedDeviceName);
			return cb_getConnectedDeviceName;
		}

		/// <summary>
		/// Java calls this when getConnectedDeviceName runs on a Java object whose peer is a
		/// managed subclass.
		/// </summary>
		static IntPtr n_GetConnectedDeviceName (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the this reference belongs to the JNI call frame and
			// must not be freed here; the ! asserts a peer exists, which holds because Java only
			// reaches this entry through a registered peer.
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Reads the virtual property, so the subclass override answers; a null result becomes
			// IntPtr.Zero, which Java sees as null, and the new local reference is freed by JNI
			// once the call returns to Java.
			return JNIEnv.NewString (__this.ConnectedDeviceName);
		}
#pragma warning restore 0169

		static Delegate cb_setConnectedDeviceName_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetConnectedDeviceName_Ljava_lang_String_Handler ()
		{
			if (cb_setConnectedDeviceName_Ljava_lang_String_ == null)
				cb_setConnectedDeviceName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetConnectedDeviceName_Ljava_lang_String_);
			return cb_setConnectedDeviceName_Ljava_lang_String_;
		}

		/// <summary>
		/// Setter counterpart of the entry point above; native_name is borrowed from the caller's
		/// frame.
		/// </summary>
		static void n_SetConnectedDeviceName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_name)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Copies the Java string into a managed string without deleting the caller's
			// reference; a null Java string gives null.
			string? name = JNIEnv.GetString (native_name, JniHandleOwnership.DoNotTransfer);
			__this.ConnectedDeviceName = name;
		}
#pragma warning restore 0169

		/// <summary>
		/// Both accessors call Java on every use, and nothing is cached on the C# side.
		/// ClearConnectedDeviceName and ConnectedDeviceHasNamePreference are separate Java calls
		/// that this property never makes.
		/// </summary>
		public virtual unsafe string? ConnectedDeviceName {
			// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='getConnectedDeviceName' and count(parameter)=0]"
			[Register ("getConnectedDeviceName", "()Ljava/lang/String;", "GetGetConnectedDeviceNameHandler")]
			get {
				// The id is the Java method name, a dot, then the JNI signature; it must match the
				// Java class exactly, or the method lookup fails on the first call.
				const string __id = "getConnectedDeviceName.()Ljava/lang/String;";
		// InvokeVirtual calls the Java method virtually when this object is exactly AlteLorAPI.
		// For a managed subclass it calls nonvirtually, so an override that calls base reaches the
		// Java implementation instead of looping back into itself. TransferLocalRef lets GetString
		// release the returned local reference after copying it into a managed string.
		return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='setConnectedDeviceName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setConnectedDeviceName", "(Ljava/lang/String;)V", "GetSetConnectedDeviceName_Ljava_lang_String_Handler")]
			set {
				const string __id = "setConnectedDeviceName.(Ljava/lang/String;)V";
				// Creates a local reference to a new Java string, or IntPtr.Zero for a null value,
				// so Java receives null.
				IntPtr native_name = JNIEnv.NewString (value);
				// Runs the call inside try so the finally block below frees the string even when
				// the Java setter throws.
				try {
					// The argument buffer lives on the stack for this call only; JNI reads the
					// values during the call and keeps no pointer to the buffer.
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Without this delete, each set on a thread that never returns to Java would
					// keep one more local reference, and a long loop could fill the local
					// reference table.
					JNIEnv.DeleteLocalRef (native_name);
				}
			}
		}

		/// <summary>
		/// Delegate cache for the Java-to-managed path of getContext, following the same pattern as
		/// cb_getConnectedDeviceName.
		/// </summary>
		static Delegate cb_getContext;
#pragma warning disable 0169
		static Delegate GetGetContextHandler ()
		{
			if (cb_getContext == null)
				cb_getContext = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetContext);
			return cb_getContext;
		}

		/// <summary>
		/// Java calls this for getContext on a managed subclass; it returns whatever Context the
		/// override supplies.
		/// </summary>
		static IntPtr n_GetContext (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Returns a new local reference to the Context's Java object, or IntPtr.Zero when the
			// override returns null.
			return JNIEnv.ToLocalJniHandle (__this.Context);
		}
#pragma warning restore 0169

		/// <summary>
		/// Only a getter is bound. The constructor's first argument is the only place in this
		/// wrapper where a Context is passed to Java.
		/// </summary>
		public virtual unsafe global::Android.Content.Context? Context {
			// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='getContext' and count(parameter)=0]"
			[Register ("getContext", "()Landroid/content/Context;", "GetGetContextHandler")]
			get {
				const string __id = "getContext.()Landroid/content/Context;";
		// TransferLocalRef lets GetObject take over and release the returned local reference; if
		// that Java object already has a managed peer, that peer is returned instead of a new
		// wrapper.
		return Java.Lang.Object.GetObject<global::Android.Content.Context> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for isConnected; the Z in its marshal type is the JNI letter for a
		/// boolean return.
		/// </summary>
		static Delegate cb_isConnected;
#pragma warning disable 0169
		static Delegate GetIsConnectedHandler ()
		{
			if (cb_isConnected == null)
				cb_isConnected = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsConnected);
			return cb_isConnected;
		}

		/// <summary>
		/// Returns the override's value; the bool is marshalled back to Java as a jboolean, so no
		/// reference has to be managed.
		/// </summary>
		static bool n_IsConnected (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.IsConnected;
		}
#pragma warning restore 0169

		/// <summary>
		/// Each read calls Java, so two reads in a row can differ if the connection changes between
		/// them.
		/// </summary>
		public virtual unsafe bool IsConnected {
			// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='isConnected' and count(parameter)=0]"
			[Register ("isConnected", "()Z", "GetIsConnectedHandler")]
			get {
				const string __id = "isConnected.()Z";
		// A boolean comes back by value, so, unlike the object-returning members, there is no
		// local reference to release.
		return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			}
		}

		/// <summary>
		/// Delegate cache for isNewPairingAvailable, the same boolean pattern as cb_isConnected.
		/// </summary>
		static Delegate cb_isNewPairingAvailable;
#pragma warning disable 0169
		static Delegate GetIsNewPairingAvailableHandler ()
		{
			if (cb_isNewPairingAvailable == null)
				cb_isNewPairingAvailable = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsNewPairingAvailable);
			return cb_isNewPairingAvailable;
		}

		/// <summary>
		/// Forwards to the virtual property so that a subclass override answers Java.
		/// </summary>
		static bool n_IsNewPairingAvailable (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.IsNewPairingAvailable;
		}
#pragma warning restore 0169

		/// <summary>
		/// Read straight from Java on every access, with no caching on the C# side.
		/// </summary>
		public virtual unsafe bool IsNewPairingAvailable {
			// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='isNewPairingAvailable' and count(parameter)=0]"
			[Register ("isNewPairingAvailable", "()Z", "GetIsNewPairingAvailableHandler")]
			get {
				const string __id = "isNewPairingAvailable.()Z";
		return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			}
		}

		/// <summary>
		/// Delegate cache for clearConnectedDeviceName; the V in its marshal type marks a void Java
		/// method.
		/// </summary>
		static Delegate cb_clearConnectedDeviceName;
#pragma warning disable 0169
		static Delegate GetClearConnectedDeviceNameHandler ()
		{
			if (cb_clearConnectedDeviceName == null)
				cb_clearConnectedDeviceName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_ClearConnectedDeviceName);
			return cb_clearConnectedDeviceName;
		}

		/// <summary>
		/// Java-to-managed entry for clearConnectedDeviceName; it returns nothing to Java.
		/// </summary>
		static void n_ClearConnectedDeviceName (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.ClearConnectedDeviceName ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='clearConnectedDeviceName' and count(parameter)=0]"
		[Register ("clearConnectedDeviceName", "()V", "GetClearConnectedDeviceNameHandler")]
		public virtual unsafe void ClearConnectedDeviceName ()
		{
			// The signature ()V means no arguments and no result.
			const string __id = "clearConnectedDeviceName.()V";
			// With no arguments, a null argument pointer is passed instead of a stack buffer.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/constructor[@name='AlteLorAPI' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='altelor.com.altelorpublicsdk.api.AlteLorAPI.Type'] and parameter[3][@type='altelor.com.altelorpublicsdk.interfaces.AlteLorCallback']]"
		[Register (".ctor", "(Landroid/content/Context;Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;Laltelor/com/altelorpublicsdk/interfaces/AlteLorCallback;)V", "")]
		public unsafe AlteLorAPI (global::Android.Content.Context? context, global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type? type, global::Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback? alteLorCallback) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// When the runtime builds a managed subclass for a Java object that already exists,
			// the handle is set before this body runs, and returning here avoids creating a second
			// Java object. The base call above starts the wrapper with no Java object.
			if (Handle != IntPtr.Zero)
				return;

			// The finally block below keeps the three arguments alive until both creation steps
			// have finished.
			try {
				// Three slots match the three parameters of the Java constructor signature, in
				// order.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				// A null argument becomes IntPtr.Zero, so Java receives null; how Java treats a
				// null context is not checked here.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue ((type == null) ? IntPtr.Zero : ((global::Java.Lang.Object) type).Handle);
				// The callback is an interface, so this cast needs an implementation derived from
				// Java.Lang.Object, and any other implementation makes the cast throw.
				__args [2] = new JniArgumentValue ((alteLorCallback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) alteLorCallback).Handle);
				// The cast to object is required because this class declares its own GetType,
				// which calls the Java getType method, and no Java object exists yet at this
				// point. The runtime type decides which Java class is built, so a managed subclass
				// gets its own generated Java class rather than a plain AlteLorAPI.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;Laltelor/com/altelorpublicsdk/interfaces/AlteLorCallback;)V", ((object) this).GetType (), __args);
				// TransferLocalRef makes the wrapper keep its own reference and release the local
				// one. Doing this before FinishCreateInstance registers this object as the peer
				// first, so that if the Java constructor calls an overridden method on a subclass,
				// the n_ entry points can find this object.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Completes creation with the same signature and arguments that were passed to
				// StartCreateInstance; the two strings must stay identical.
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;Laltelor/com/altelorpublicsdk/interfaces/AlteLorCallback;)V", this, __args);
			} finally {
				// Keeps each managed wrapper reachable until Java has used it; otherwise the GC
				// could finalize a wrapper and drop its Java reference while its raw handle still
				// sits in the argument buffer.
				global::System.GC.KeepAlive (context);
				global::System.GC.KeepAlive (type);
				global::System.GC.KeepAlive (alteLorCallback);
			}
		}

		/// <summary>
		/// Delegate cache for connectToDevice; its marshal type takes one object argument and
		/// returns void.
		/// </summary>
		static Delegate cb_connectToDevice_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_;
#pragma warning disable 0169
		static Delegate GetConnectToDevice_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Handler ()
		{
			if (cb_connectToDevice_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ == null)
				cb_connectToDevice_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_ConnectToDevice_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_);
			return cb_connectToDevice_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_;
		}

		/// <summary>
		/// Java-to-managed entry for connectToDevice on a managed subclass.
		/// </summary>
		static void n_ConnectToDevice_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_alteLorDevice)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Wraps the device argument without taking ownership of it; a null Java argument gives
			// null.
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice? alteLorDevice = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice> (native_alteLorDevice, JniHandleOwnership.DoNotTransfer);
			__this.ConnectToDevice (alteLorDevice);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='connectToDevice' and count(parameter)=1 and parameter[1][@type='altelor.com.altelorpublicsdk.api.AlteLorDevice']]"
		[Register ("connectToDevice", "(Laltelor/com/altelorpublicsdk/api/AlteLorDevice;)V", "GetConnectToDevice_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Handler")]
		public virtual unsafe void ConnectToDevice (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice? alteLorDevice)
		{
			// The call returns once Java's connectToDevice returns and waits for nothing more;
			// IsConnected is the member that reads the connection state Java reports.
			const string __id = "connectToDevice.(Laltelor/com/altelorpublicsdk/api/AlteLorDevice;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null device is passed to Java as null, and no check is made here.
				__args [0] = new JniArgumentValue ((alteLorDevice == null) ? IntPtr.Zero : ((global::Java.Lang.Object) alteLorDevice).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the device wrapper alive until the Java call has returned, for the same
				// reason as in the constructor.
				global::System.GC.KeepAlive (alteLorDevice);
			}
		}

		/// <summary>
		/// Delegate cache for connectedDeviceHasNamePreference, a boolean with no arguments.
		/// </summary>
		static Delegate cb_connectedDeviceHasNamePreference;
#pragma warning disable 0169
		static Delegate GetConnectedDeviceHasNamePreferenceHandler ()
		{
			if (cb_connectedDeviceHasNamePreference == null)
				cb_connectedDeviceHasNamePreference = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_ConnectedDeviceHasNamePreference);
			return cb_connectedDeviceHasNamePreference;
		}

		/// <summary>
		/// Forwards to the virtual method so a subclass override answers Java.
		/// </summary>
		static bool n_ConnectedDeviceHasNamePreference (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.ConnectedDeviceHasNamePreference ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='connectedDeviceHasNamePreference' and count(parameter)=0]"
		[Register ("connectedDeviceHasNamePreference", "()Z", "GetConnectedDeviceHasNamePreferenceHandler")]
		public virtual unsafe bool ConnectedDeviceHasNamePreference ()
		{
			// A boolean with no arguments, read from Java on every call.
			const string __id = "connectedDeviceHasNamePreference.()Z";
		return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for disconnect, a void Java method.
		/// </summary>
		static Delegate cb_disconnect;
#pragma warning disable 0169
		static Delegate GetDisconnectHandler ()
		{
			if (cb_disconnect == null)
				cb_disconnect = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Disconnect);
			return cb_disconnect;
		}

		/// <summary>
		/// Java-to-managed entry for disconnect on a managed subclass.
		/// </summary>
		static void n_Disconnect (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Disconnect ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='disconnect' and count(parameter)=0]"
		[Register ("disconnect", "()V", "GetDisconnectHandler")]
		public virtual unsafe void Disconnect ()
		{
			// A no-argument void call that returns as soon as the Java method returns.
			const string __id = "disconnect.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for getBatteryLevel; despite the name, its marshal type is void.
		/// </summary>
		static Delegate cb_getBatteryLevel;
#pragma warning disable 0169
		static Delegate GetGetBatteryLevelHandler ()
		{
			if (cb_getBatteryLevel == null)
				cb_getBatteryLevel = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_GetBatteryLevel);
			return cb_getBatteryLevel;
		}

		/// <summary>
		/// Calls the override and discards nothing, because the Java method itself has no result.
		/// </summary>
		static void n_GetBatteryLevel (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.GetBatteryLevel ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='getBatteryLevel' and count(parameter)=0]"
		[Register ("getBatteryLevel", "()V", "GetGetBatteryLevelHandler")]
		public virtual unsafe void GetBatteryLevel ()
		{
			// Unlike getConnectedDeviceName, the Java getBatteryLevel returns void (its signature
			// ends in V), so it is bound as a method and not a property, and it hands back no
			// level.
			const string __id = "getBatteryLevel.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for getChargingState, which is also void.
		/// </summary>
		static Delegate cb_getChargingState;
#pragma warning disable 0169
		static Delegate GetGetChargingStateHandler ()
		{
			if (cb_getChargingState == null)
				cb_getChargingState = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_GetChargingState);
			return cb_getChargingState;
		}

		/// <summary>
		/// Java-to-managed entry for getChargingState.
		/// </summary>
		static void n_GetChargingState (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.GetChargingState ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='getChargingState' and count(parameter)=0]"
		[Register ("getChargingState", "()V", "GetGetChargingStateHandler")]
		public virtual unsafe void GetChargingState ()
		{
			// Returns void like GetBatteryLevel. Nothing in AlteLorAPI returns a ChargeState
			// value, so this call gives the caller no state.
			const string __id = "getChargingState.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for getDeviceName; its marshal type takes one object argument and returns
		/// an object.
		/// </summary>
		static Delegate cb_getDeviceName_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_;
#pragma warning disable 0169
		static Delegate GetGetDeviceName_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Handler ()
		{
			if (cb_getDeviceName_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ == null)
				cb_getDeviceName_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetDeviceName_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_);
			return cb_getDeviceName_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_;
		}

		/// <summary>
		/// Java-to-managed entry for getDeviceName on a managed subclass.
		/// </summary>
		static IntPtr n_GetDeviceName_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_alteLorDevice)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Borrows the device reference from the caller's frame; a null argument gives null.
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice? alteLorDevice = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice> (native_alteLorDevice, JniHandleOwnership.DoNotTransfer);
			// A null name from the override becomes a Java null; otherwise Java receives a new
			// string whose local reference JNI frees after the return.
			return JNIEnv.NewString (__this.GetDeviceName (alteLorDevice));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='getDeviceName' and count(parameter)=1 and parameter[1][@type='altelor.com.altelorpublicsdk.api.AlteLorDevice']]"
		[Register ("getDeviceName", "(Laltelor/com/altelorpublicsdk/api/AlteLorDevice;)Ljava/lang/String;", "GetGetDeviceName_Laltelor_com_altelorpublicsdk_api_AlteLorDevice_Handler")]
		public virtual unsafe string? GetDeviceName (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice? alteLorDevice)
		{
			// Unlike ConnectedDeviceName, this asks for the name of the device that is passed in.
			const string __id = "getDeviceName.(Laltelor/com/altelorpublicsdk/api/AlteLorDevice;)Ljava/lang/String;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((alteLorDevice == null) ? IntPtr.Zero : ((global::Java.Lang.Object) alteLorDevice).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// TransferLocalRef frees the returned Java string after it is copied, and a Java
				// null gives a null C# string.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (alteLorDevice);
			}
		}

		/// <summary>
		/// Delegate cache for getType, which returns the nested Type enum.
		/// </summary>
		static Delegate cb_getType;
#pragma warning disable 0169
		static Delegate GetGetTypeHandler ()
		{
			if (cb_getType == null)
				cb_getType = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetType);
			return cb_getType;
		}

		/// <summary>
		/// Java-to-managed entry for getType on a managed subclass.
		/// </summary>
		static IntPtr n_GetType (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Because __this is typed AlteLorAPI, this calls the Java-binding GetType below and
			// not object.GetType, and it returns a local reference to the Type constant.
			return JNIEnv.ToLocalJniHandle (__this.GetType ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='getType' and count(parameter)=0]"
		[Register ("getType", "()Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;", "GetGetTypeHandler")]
		public virtual unsafe global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type? GetType ()
		{
			// This method hides object.GetType: on a variable typed AlteLorAPI or a subclass,
			// GetType() calls Java and returns an AlteLorAPI.Type. To get the System.Type, cast to
			// object first, as the constructor does.
			const string __id = "getType.()Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;";
		// Returns the wrapper for the Java Type constant, usually the one passed to the
		// constructor; TransferLocalRef releases the local reference.
		return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for startScan, a void Java method.
		/// </summary>
		static Delegate cb_startScan;
#pragma warning disable 0169
		static Delegate GetStartScanHandler ()
		{
			if (cb_startScan == null)
				cb_startScan = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_StartScan);
			return cb_startScan;
		}

		/// <summary>
		/// Java-to-managed entry for startScan.
		/// </summary>
		static void n_StartScan (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.StartScan ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='startScan' and count(parameter)=0]"
		[Register ("startScan", "()V", "GetStartScanHandler")]
		public virtual unsafe void StartScan ()
		{
			// Returns as soon as the Java method does; no scan result is returned here.
			const string __id = "startScan.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for stopScan, a void Java method.
		/// </summary>
		static Delegate cb_stopScan;
#pragma warning disable 0169
		static Delegate GetStopScanHandler ()
		{
			if (cb_stopScan == null)
				cb_stopScan = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_StopScan);
			return cb_stopScan;
		}

		/// <summary>
		/// Java-to-managed entry for stopScan.
		/// </summary>
		static void n_StopScan (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.StopScan ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='stopScan' and count(parameter)=0]"
		[Register ("stopScan", "()V", "GetStopScanHandler")]
		public virtual unsafe void StopScan ()
		{
			// A no-argument void call, the counterpart of StartScan.
			const string __id = "stopScan.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for subscribeBatteryLevel, a void Java method.
		/// </summary>
		static Delegate cb_subscribeBatteryLevel;
#pragma warning disable 0169
		static Delegate GetSubscribeBatteryLevelHandler ()
		{
			if (cb_subscribeBatteryLevel == null)
				cb_subscribeBatteryLevel = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_SubscribeBatteryLevel);
			return cb_subscribeBatteryLevel;
		}

		/// <summary>
		/// Java-to-managed entry for subscribeBatteryLevel.
		/// </summary>
		static void n_SubscribeBatteryLevel (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SubscribeBatteryLevel ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='subscribeBatteryLevel' and count(parameter)=0]"
		[Register ("subscribeBatteryLevel", "()V", "GetSubscribeBatteryLevelHandler")]
		public virtual unsafe void SubscribeBatteryLevel ()
		{
			// Returns void; this wrapper receives no updates, and UnsubscribeBatteryLevel is the
			// paired Java call.
			const string __id = "subscribeBatteryLevel.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for subscribeChargeState, a void Java method.
		/// </summary>
		static Delegate cb_subscribeChargeState;
#pragma warning disable 0169
		static Delegate GetSubscribeChargeStateHandler ()
		{
			if (cb_subscribeChargeState == null)
				cb_subscribeChargeState = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_SubscribeChargeState);
			return cb_subscribeChargeState;
		}

		/// <summary>
		/// Java-to-managed entry for subscribeChargeState.
		/// </summary>
		static void n_SubscribeChargeState (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SubscribeChargeState ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='subscribeChargeState' and count(parameter)=0]"
		[Register ("subscribeChargeState", "()V", "GetSubscribeChargeStateHandler")]
		public virtual unsafe void SubscribeChargeState ()
		{
			// Returns void; UnsubscribeChargeState is the paired Java call.
			const string __id = "subscribeChargeState.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for supportsBatteryLevel, a boolean Java method.
		/// </summary>
		static Delegate cb_supportsBatteryLevel;
#pragma warning disable 0169
		static Delegate GetSupportsBatteryLevelHandler ()
		{
			if (cb_supportsBatteryLevel == null)
				cb_supportsBatteryLevel = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_SupportsBatteryLevel);
			return cb_supportsBatteryLevel;
		}

		/// <summary>
		/// Forwards to the virtual method so a subclass override answers Java.
		/// </summary>
		static bool n_SupportsBatteryLevel (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.SupportsBatteryLevel ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='supportsBatteryLevel' and count(parameter)=0]"
		[Register ("supportsBatteryLevel", "()Z", "GetSupportsBatteryLevelHandler")]
		public virtual unsafe bool SupportsBatteryLevel ()
		{
			// Asks Java on every call; nothing here checks this result before
			// SubscribeBatteryLevel or GetBatteryLevel is called.
			const string __id = "supportsBatteryLevel.()Z";
		return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for supportsChargeState, a boolean Java method.
		/// </summary>
		static Delegate cb_supportsChargeState;
#pragma warning disable 0169
		static Delegate GetSupportsChargeStateHandler ()
		{
			if (cb_supportsChargeState == null)
				cb_supportsChargeState = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_SupportsChargeState);
			return cb_supportsChargeState;
		}

		/// <summary>
		/// Java-to-managed entry for supportsChargeState.
		/// </summary>
		static bool n_SupportsChargeState (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.SupportsChargeState ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='supportsChargeState' and count(parameter)=0]"
		[Register ("supportsChargeState", "()Z", "GetSupportsChargeStateHandler")]
		public virtual unsafe bool SupportsChargeState ()
		{
			// Asks Java on every call; no other member here reads it first.
			const string __id = "supportsChargeState.()Z";
		return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for supportsDebounceTime, a boolean Java method.
		/// </summary>
		static Delegate cb_supportsDebounceTime;
#pragma warning disable 0169
		static Delegate GetSupportsDebounceTimeHandler ()
		{
			if (cb_supportsDebounceTime == null)
				cb_supportsDebounceTime = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_SupportsDebounceTime);
			return cb_supportsDebounceTime;
		}

		/// <summary>
		/// Java-to-managed entry for supportsDebounceTime.
		/// </summary>
		static bool n_SupportsDebounceTime (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.SupportsDebounceTime ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='supportsDebounceTime' and count(parameter)=0]"
		[Register ("supportsDebounceTime", "()Z", "GetSupportsDebounceTimeHandler")]
		public virtual unsafe bool SupportsDebounceTime ()
		{
			// A boolean read from Java; no member in this wrapper sets a debounce time.
			const string __id = "supportsDebounceTime.()Z";
		return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for unsubscribeBatteryLevel, a void Java method.
		/// </summary>
		static Delegate cb_unsubscribeBatteryLevel;
#pragma warning disable 0169
		static Delegate GetUnsubscribeBatteryLevelHandler ()
		{
			if (cb_unsubscribeBatteryLevel == null)
				cb_unsubscribeBatteryLevel = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_UnsubscribeBatteryLevel);
			return cb_unsubscribeBatteryLevel;
		}

		/// <summary>
		/// Java-to-managed entry for unsubscribeBatteryLevel.
		/// </summary>
		static void n_UnsubscribeBatteryLevel (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.UnsubscribeBatteryLevel ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='unsubscribeBatteryLevel' and count(parameter)=0]"
		[Register ("unsubscribeBatteryLevel", "()V", "GetUnsubscribeBatteryLevelHandler")]
		public virtual unsafe void UnsubscribeBatteryLevel ()
		{
			// The void counterpart of SubscribeBatteryLevel.
			const string __id = "unsubscribeBatteryLevel.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Delegate cache for unsubscribeChargeState, a void Java method.
		/// </summary>
		static Delegate cb_unsubscribeChargeState;
#pragma warning disable 0169
		static Delegate GetUnsubscribeChargeStateHandler ()
		{
			if (cb_unsubscribeChargeState == null)
				cb_unsubscribeChargeState = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_UnsubscribeChargeState);
			return cb_unsubscribeChargeState;
		}

		/// <summary>
		/// Java-to-managed entry for unsubscribeChargeState.
		/// </summary>
		static void n_UnsubscribeChargeState (IntPtr jnienv, IntPtr native__this)
		{
			global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI __this = global::Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.UnsubscribeChargeState ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI']/method[@name='unsubscribeChargeState' and count(parameter)=0]"
		[Register ("unsubscribeChargeState", "()V", "GetUnsubscribeChargeStateHandler")]
		public virtual unsafe void UnsubscribeChargeState ()
		{
			// The void counterpart of SubscribeChargeState.
			const string __id = "unsubscribeChargeState.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.ChargeState']"
		[global::Android.Runtime.Register ("altelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState", DoNotGenerateAcw=true)]
		public sealed class ChargeState : global::Java.Lang.Enum
		{
			// Metadata.xml XPath field reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.ChargeState']/field[@name='CONNECTED_CHARGING']"
			[Register ("CONNECTED_CHARGING")]
			public static global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState ConnectedCharging {
				// Each read fetches the static Java field again; the ! asserts non-null, which
				// holds because Java enum constants are static final fields set when the class is
				// initialized.
				get {
					const string __id = "CONNECTED_CHARGING.Laltelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState;";
			return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef)!;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.ChargeState']/field[@name='CONNECTED_FULLY_CHARGED']"
			[Register ("CONNECTED_FULLY_CHARGED")]
			public static global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState ConnectedFullyCharged {
				get {
					// Same pattern as ConnectedCharging, keyed by the Java constant name and the
					// type descriptor.
					const string __id = "CONNECTED_FULLY_CHARGED.Laltelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState;";
			return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef)!;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.ChargeState']/field[@name='NOT_CONNECTED']"
			[Register ("NOT_CONNECTED")]
			public static global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState NotConnected {
				get {
					// Same pattern; the id uses the Java spelling NOT_CONNECTED, while the C#
					// property is NotConnected.
					const string __id = "NOT_CONNECTED.Laltelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState;";
			return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef)!;
				}
			}

			/// <summary>
			/// Bound to the nested Java class, written with the $ separator that JNI uses for
			/// nested classes; the field ids above resolve through this cache, not the outer one.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("altelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState", typeof (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState));

			/// <summary>
			/// The handle of the nested enum class; new hides the inherited member of the same
			/// name.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				// Gives the base machinery this enum's own cache, so inherited enum calls resolve
				// against the nested class.
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override IntPtr ThresholdClass {
				// The class-side half of the threshold pair for the enum, the same handle as
				// class_ref.
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override global::System.Type ThresholdType {
				// Reports ChargeState itself; the class is sealed, so no managed subclass can
				// exist.
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Internal, so code outside this assembly cannot wrap arbitrary handles; instances
			/// come from the runtime wrapping the Java constants.
			/// </summary>
			internal ChargeState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.ChargeState']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Laltelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState;", "")]
			public static unsafe global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState ValueOf (string name)
			{
				// The argument is the Java constant name, for example "CONNECTED_CHARGING" and not
				// "ConnectedCharging". An unknown name makes Java's valueOf throw
				// IllegalArgumentException, and a null name makes it throw NullPointerException.
				const string __id = "valueOf.(Ljava/lang/String;)Laltelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState;";
				// The new Java string is freed in finally, even when valueOf throws.
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			// The ! reflects Java's valueOf, which returns a constant or throws and never returns
			// null.
			return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
				} finally {
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.ChargeState']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Laltelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState;", "")]
			public static unsafe global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState[] Values ()
			{
				// Java's values() returns a new array in declaration order on each call.
				const string __id = "values.()[Laltelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState;";
				try {
			// GetArray copies every element into a new managed array of ChargeState, and
			// TransferLocalRef releases the Java array, so changes to the result never reach Java.
			return (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod (__id, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState));
				} finally {
				}
			}

		}

		// Metadata.xml XPath class reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.Type']"
		[global::Android.Runtime.Register ("altelor/com/altelorpublicsdk/api/AlteLorAPI$Type", DoNotGenerateAcw=true)]
		public sealed class Type : global::Java.Lang.Enum
		{
			// Metadata.xml XPath field reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.Type']/field[@name='BT200']"
			[Register ("BT200")]
			public static global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type Bt200 {
				// Same static-field pattern as ChargeState. The C# names differ from the Java
				// ones, so the Java spelling is what ValueOf expects.
				get {
					const string __id = "BT200.Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;";
			return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef)!;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.Type']/field[@name='BT200S_2']"
			[Register ("BT200S_2")]
			public static global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type Bt200s2 {
				get {
					// The Java name BT200S_2 becomes the C# property Bt200s2, so ValueOf needs
					// "BT200S_2".
					const string __id = "BT200S_2.Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;";
			return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef)!;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.Type']/field[@name='BT200S_4']"
			[Register ("BT200S_4")]
			public static global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type Bt200s4 {
				get {
					// Same pattern; the Java name BT200S_4 becomes the property Bt200s4.
					const string __id = "BT200S_4.Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;";
			return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef)!;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.Type']/field[@name='BT200S_6']"
			[Register ("BT200S_6")]
			public static global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type Bt200s6 {
				get {
					// Same pattern; the Java name BT200S_6 becomes the property Bt200s6.
					const string __id = "BT200S_6.Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;";
			return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef)!;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.Type']/field[@name='DIGIT_3']"
			[Register ("DIGIT_3")]
			public static global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type Digit3 {
				get {
					// Same pattern; the Java name DIGIT_3 becomes the property Digit3.
					const string __id = "DIGIT_3.Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;";
			return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef)!;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.Type']/field[@name='PED']"
			[Register ("PED")]
			public static global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type Ped {
				get {
					// Same pattern; the Java name PED becomes the property Ped.
					const string __id = "PED.Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;";
			return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef)!;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.Type']/field[@name='PED_PRO']"
			[Register ("PED_PRO")]
			public static global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type PedPro {
				get {
					// Same pattern; the Java name PED_PRO becomes the property PedPro.
					const string __id = "PED_PRO.Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;";
			return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef)!;
				}
			}

			/// <summary>
			/// This is bound to the nested Java Type class, not to AlteLorAPI. The constructor's
			/// second argument and the return value of GetType both use these constants.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("altelor/com/altelorpublicsdk/api/AlteLorAPI$Type", typeof (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type));

			/// <summary>
			/// The handle of the nested Type class; new hides the inherited member of the same
			/// name.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				// Gives the base machinery this enum's own cache rather than the outer class's.
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override IntPtr ThresholdClass {
				// The class-side half of the threshold pair for Type.
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override global::System.Type ThresholdType {
				// Reports Type itself; the class is sealed, so no subclass exists.
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Internal, like the ChargeState constructor; instances come from the runtime wrapping
			/// the Java constants.
			/// </summary>
			internal Type (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.Type']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;", "")]
			public static unsafe global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type ValueOf (string name)
			{
				// For example, ValueOf("PED_PRO") returns the PedPro constant, while
				// ValueOf("PedPro") makes Java throw IllegalArgumentException.
				const string __id = "valueOf.(Ljava/lang/String;)Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;";
				// The new Java string is freed in finally, even when valueOf throws.
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			// Never null, because Java's valueOf either returns a constant or throws.
			return Java.Lang.Object.GetObject<global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
				} finally {
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='altelor.com.altelorpublicsdk.api']/class[@name='AlteLorAPI.Type']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;", "")]
			public static unsafe global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type[] Values ()
			{
				// Returns the Java constants in declaration order, so it lists every value Java
				// defines, including any without a C# property above.
				const string __id = "values.()[Laltelor/com/altelorpublicsdk/api/AlteLorAPI$Type;";
				try {
			// The result is a new managed array copied from Java, and the Java array's local
			// reference is released by TransferLocalRef.
			return (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod (__id, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type));
				} finally {
				}
			}

		}
	}
}
