/*
 * Wraps the Java class com/lormevik/util/RDRecent, which is built from an Android Context and read
 * by integer index: Insert sends a path with a page number and a vtype value, Count and the Get_
 * methods read values by index, and Remove works either by index or by path. Every public member
 * marshals its arguments to JNI values and calls the Java method with the matching name and
 * signature, then converts any result back to a managed value. The managed code does no range
 * check on idx and passes it straight to Java. Java calls into managed overrides through the n_
 * callbacks, whose delegates are cached in the static fields.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Util
{
	[global::Android.Runtime.Register ("com/lormevik/util/RDRecent", DoNotGenerateAcw = true)]
	public class RDRecent : global::Java.Lang.Object {
		/// <summary>
		/// Connector delegates, each created lazily by its Get...Handler method and then reused for
		/// every later call from Java.
		/// </summary>
		static Delegate cb_GetCount;
		static Delegate cb_Close;
		static Delegate cb_clear;
		static Delegate cb_get_page_I;
		static Delegate cb_get_path_I;
		static Delegate cb_get_vtype_I;
		static Delegate cb_insert_Ljava_lang_String_II;
		static Delegate cb_remove_I;
		static Delegate cb_remove_Ljava_lang_String_;

		/// <summary>
		/// Resolves the Java class once, on first use of the type; the constructor and every method
		/// below are looked up through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/util/RDRecent", typeof (RDRecent));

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

		protected RDRecent (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe RDRecent (global::Android.Content.Context ctx) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string signature = "(Landroid/content/Context;)V";
			// A handle that is already attached means the Java object exists, for example when
			// Java created it, so nothing more is constructed here.
			if (Handle != IntPtr.Zero)
				return;
			try {
				JniArgumentValue* args = stackalloc JniArgumentValue [1];
				// A null ctx is sent as Java null, and the KeepAlive call in the finally block
				// keeps the Context wrapper reachable until the Java constructor has run.
				args [0] = new JniArgumentValue (ctx == null ? IntPtr.Zero : ctx.Handle);
				// Passing GetType() makes a managed subclass instantiate its own registered Java
				// type instead of the base class.
				var instance = _members.InstanceMethods.StartCreateInstance (signature, GetType (), args);
				SetHandle (instance.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (signature, this, args);
			} finally {
				global::System.GC.KeepAlive (ctx);
			}
		}

		static Delegate GetGetCountHandler ()
		{
			if (cb_GetCount == null)
				cb_GetCount = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_I (n_GetCount));
			return cb_GetCount;
		}

		static int n_GetCount (IntPtr jnienv, IntPtr native__this)
		{
			// Java's this is looked up as its existing managed peer without taking ownership of
			// the reference.
			var self = global::Java.Lang.Object.GetObject<RDRecent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return self.Count;
		}

		/// <summary>
		/// The value is read through the Java method named GetCount with signature ()I, so that
		/// exact name must exist on the Java class.
		/// </summary>
		public virtual unsafe int Count {
			[Register ("GetCount", "()I", "GetGetCountHandler")]
			get {
				return _members.InstanceMethods.InvokeVirtualInt32Method ("GetCount.()I", this, null);
			}
		}

		static Delegate GetCloseHandler ()
		{
			if (cb_Close == null)
				cb_Close = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_Close));
			return cb_Close;
		}

		static void n_Close (IntPtr jnienv, IntPtr native__this)
		{
			var self = global::Java.Lang.Object.GetObject<RDRecent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			self.Close ();
		}

		[Register ("Close", "()V", "GetCloseHandler")]
		public virtual unsafe void Close ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("Close.()V", this, null);
		}

		static Delegate GetClearHandler ()
		{
			if (cb_clear == null)
				cb_clear = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_Clear));
			return cb_clear;
		}

		static void n_Clear (IntPtr jnienv, IntPtr native__this)
		{
			var self = global::Java.Lang.Object.GetObject<RDRecent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			self.Clear ();
		}

		/// <summary>
		/// The Java name is lowercase clear while the managed method is Clear; only the strings in
		/// the attribute and in the invocation tie the two together.
		/// </summary>
		[Register ("clear", "()V", "GetClearHandler")]
		public virtual unsafe void Clear ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("clear.()V", this, null);
		}

		static Delegate GetGet_page_IHandler ()
		{
			if (cb_get_page_I == null)
				cb_get_page_I = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPI_I (n_Get_page_I));
			return cb_get_page_I;
		}

		static int n_Get_page_I (IntPtr jnienv, IntPtr native__this, int idx)
		{
			var self = global::Java.Lang.Object.GetObject<RDRecent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return self.Get_page (idx);
		}

		[Register ("get_page", "(I)I", "GetGet_page_IHandler")]
		public virtual unsafe int Get_page (int idx)
		{
			JniArgumentValue* args = stackalloc JniArgumentValue [1];
			args [0] = new JniArgumentValue (idx);
			return _members.InstanceMethods.InvokeVirtualInt32Method ("get_page.(I)I", this, args);
		}

		static Delegate GetGet_path_IHandler ()
		{
			if (cb_get_path_I == null)
				cb_get_path_I = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPI_L (n_Get_path_I));
			return cb_get_path_I;
		}

		static IntPtr n_Get_path_I (IntPtr jnienv, IntPtr native__this, int idx)
		{
			var self = global::Java.Lang.Object.GetObject<RDRecent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed string is copied into a new Java string, and its local reference is
			// handed to the Java caller as the return value.
			return JNIEnv.NewString (self.Get_path (idx));
		}

		[Register ("get_path", "(I)Ljava/lang/String;", "GetGet_path_IHandler")]
		public virtual unsafe string Get_path (int idx)
		{
			JniArgumentValue* args = stackalloc JniArgumentValue [1];
			args [0] = new JniArgumentValue (idx);
			var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("get_path.(I)Ljava/lang/String;", this, args);
			// TransferLocalRef copies the returned Java string into a managed string and releases
			// its local reference; a Java null result gives null.
			return JNIEnv.GetString (result.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate GetGet_vtype_IHandler ()
		{
			if (cb_get_vtype_I == null)
				cb_get_vtype_I = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPI_I (n_Get_vtype_I));
			return cb_get_vtype_I;
		}

		static int n_Get_vtype_I (IntPtr jnienv, IntPtr native__this, int idx)
		{
			var self = global::Java.Lang.Object.GetObject<RDRecent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return self.Get_vtype (idx);
		}

		[Register ("get_vtype", "(I)I", "GetGet_vtype_IHandler")]
		public virtual unsafe int Get_vtype (int idx)
		{
			JniArgumentValue* args = stackalloc JniArgumentValue [1];
			args [0] = new JniArgumentValue (idx);
			return _members.InstanceMethods.InvokeVirtualInt32Method ("get_vtype.(I)I", this, args);
		}

		static Delegate GetInsert_Ljava_lang_String_IIHandler ()
		{
			if (cb_insert_Ljava_lang_String_II == null)
				cb_insert_Ljava_lang_String_II = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLII_V (n_Insert_Ljava_lang_String_II));
			return cb_insert_Ljava_lang_String_II;
		}

		static void n_Insert_Ljava_lang_String_II (IntPtr jnienv, IntPtr native__this, IntPtr native_path, int pageno, int vtype)
		{
			var self = global::Java.Lang.Object.GetObject<RDRecent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The path reference still belongs to the Java caller, so it is only read into a
			// managed string and not deleted.
			var path = JNIEnv.GetString (native_path, JniHandleOwnership.DoNotTransfer);
			self.Insert (path, pageno, vtype);
		}

		[Register ("insert", "(Ljava/lang/String;II)V", "GetInsert_Ljava_lang_String_IIHandler")]
		public virtual unsafe void Insert (string path, int pageno, int vtype)
		{
			IntPtr native_path = JNIEnv.NewString (path);
			try {
				// The argument order must follow the signature (Ljava/lang/String;II)V:
				// Insert("x", 3, 1) sends the string reference first, then 3 as pageno, then 1 as
				// vtype.
				JniArgumentValue* args = stackalloc JniArgumentValue [3];
				args [0] = new JniArgumentValue (native_path);
				args [1] = new JniArgumentValue (pageno);
				args [2] = new JniArgumentValue (vtype);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("insert.(Ljava/lang/String;II)V", this, args);
			} finally {
				// Runs whether or not the Java call throws, so the local reference for the path is
				// never left behind.
				JNIEnv.DeleteLocalRef (native_path);
			}
		}

		static Delegate GetRemove_IHandler ()
		{
			if (cb_remove_I == null)
				cb_remove_I = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPI_V (n_Remove_I));
			return cb_remove_I;
		}

		static void n_Remove_I (IntPtr jnienv, IntPtr native__this, int idx)
		{
			var self = global::Java.Lang.Object.GetObject<RDRecent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			self.Remove (idx);
		}

		/// <summary>
		/// Java has two remove overloads that differ only in their JNI signatures, (I)V here and
		/// (Ljava/lang/String;)V below, and each managed overload binds to exactly one of them.
		/// </summary>
		[Register ("remove", "(I)V", "GetRemove_IHandler")]
		public virtual unsafe void Remove (int idx)
		{
			JniArgumentValue* args = stackalloc JniArgumentValue [1];
			args [0] = new JniArgumentValue (idx);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("remove.(I)V", this, args);
		}

		static Delegate GetRemove_Ljava_lang_String_Handler ()
		{
			if (cb_remove_Ljava_lang_String_ == null)
				cb_remove_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_Remove_Ljava_lang_String_));
			return cb_remove_Ljava_lang_String_;
		}

		static void n_Remove_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_path)
		{
			var self = global::Java.Lang.Object.GetObject<RDRecent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var path = JNIEnv.GetString (native_path, JniHandleOwnership.DoNotTransfer);
			self.Remove (path);
		}

		[Register ("remove", "(Ljava/lang/String;)V", "GetRemove_Ljava_lang_String_Handler")]
		public virtual unsafe void Remove (string path)
		{
			IntPtr native_path = JNIEnv.NewString (path);
			try {
				JniArgumentValue* args = stackalloc JniArgumentValue [1];
				args [0] = new JniArgumentValue (native_path);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("remove.(Ljava/lang/String;)V", this, args);
			} finally {
				// Deletes the path's local reference in every case, including when the Java call
				// throws.
				JNIEnv.DeleteLocalRef (native_path);
			}
		}
	}
}
