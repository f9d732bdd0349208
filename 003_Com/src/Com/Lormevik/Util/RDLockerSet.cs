/*
 * Exposes the Java class com/lormevik/util/RDLockerSet to managed code: Lock sends a string key to
 * the Java method of that name and wraps the Java object it returns, and Unlock sends a key
 * together with such an object. Each call packs its arguments as JNI values and invokes the Java
 * virtual method with the exact name and signature in its Register attribute. When a managed
 * subclass overrides a method, Java reaches the override through the static n_ callbacks, whose
 * delegates are cached in the static fields.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Util
{
	[global::Android.Runtime.Register ("com/lormevik/util/RDLockerSet", DoNotGenerateAcw = true)]
	public class RDLockerSet : global::Java.Lang.Object {
		/// <summary>
		/// Callback delegates for Java-to-managed calls; each is built on the first request to its
		/// Get...Handler method and reused after that.
		/// </summary>
		static Delegate cb_Lock_Ljava_lang_String_;
		static Delegate cb_Unlock_Ljava_lang_String_Ljava_lang_Object_;

		/// <summary>
		/// Resolves the Java class by its JNI name once, when the type is first used; every
		/// constructor and method call below goes through these lookups.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/util/RDLockerSet", typeof (RDLockerSet));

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

		protected RDLockerSet (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register (".ctor", "()V", "")]
		public unsafe RDLockerSet () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string signature = "()V";
			// A handle that is already attached, for example when the peer was created from the
			// Java side, ends the constructor here so that no second Java object is made.
			if (Handle != IntPtr.Zero)
				return;
			// GetType() makes a managed subclass create the Java type registered for that subclass
			// rather than this base class, and TransferLocalRef lets the peer take over the new
			// local reference.
			var instance = _members.InstanceMethods.StartCreateInstance (signature, GetType (), null);
			SetHandle (instance.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (signature, this, null);
		}

		static Delegate GetLock_Ljava_lang_String_Handler ()
		{
			if (cb_Lock_Ljava_lang_String_ == null)
				cb_Lock_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_Lock_Ljava_lang_String_));
			return cb_Lock_Ljava_lang_String_;
		}

		/// <summary>
		/// The JNI arguments are borrowed from the Java caller, hence DoNotTransfer, and the
		/// managed result goes back to Java as a new local reference.
		/// </summary>
		static IntPtr n_Lock_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key)
		{
			var self = global::Java.Lang.Object.GetObject<RDLockerSet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (self.Lock (key));
		}

		[Register ("Lock", "(Ljava/lang/String;)Ljava/lang/Object;", "GetLock_Ljava_lang_String_Handler")]
		public virtual unsafe global::Java.Lang.Object Lock (string key)
		{
			// The Java copy of key is a local reference, and the finally block deletes it even
			// when the call throws, so repeated calls do not build up local references.
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				JniArgumentValue* args = stackalloc JniArgumentValue [1];
				args [0] = new JniArgumentValue (native_key);
				var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("Lock.(Ljava/lang/String;)Ljava/lang/Object;", this, args);
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		static Delegate GetUnlock_Ljava_lang_String_Ljava_lang_Object_Handler ()
		{
			if (cb_Unlock_Ljava_lang_String_Ljava_lang_Object_ == null)
				cb_Unlock_Ljava_lang_String_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_V (n_Unlock_Ljava_lang_String_Ljava_lang_Object_));
			return cb_Unlock_Ljava_lang_String_Ljava_lang_Object_;
		}

		static void n_Unlock_Ljava_lang_String_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key, IntPtr native_locker)
		{
			var self = global::Java.Lang.Object.GetObject<RDLockerSet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			var locker = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_locker, JniHandleOwnership.DoNotTransfer);
			self.Unlock (key, locker);
		}

		[Register ("Unlock", "(Ljava/lang/String;Ljava/lang/Object;)V", "GetUnlock_Ljava_lang_String_Ljava_lang_Object_Handler")]
		public virtual unsafe void Unlock (string key, global::Java.Lang.Object locker)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				JniArgumentValue* args = stackalloc JniArgumentValue [2];
				args [0] = new JniArgumentValue (native_key);
				args [1] = new JniArgumentValue (locker == null ? IntPtr.Zero : locker.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("Unlock.(Ljava/lang/String;Ljava/lang/Object;)V", this, args);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
				// Keeps the locker wrapper reachable until the Java call has returned, so
				// finalization cannot release its handle while Java is still using it.
				global::System.GC.KeepAlive (locker);
			}
		}
	}
}
