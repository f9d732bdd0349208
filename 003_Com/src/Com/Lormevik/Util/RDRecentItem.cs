/*
 * Exposes a Java class to managed code through JNI. Each managed method invokes its Java method
 * through the shared static _members table, keyed by name and signature. The protected properties
 * read and write Java instance fields directly, by field name and type descriptor. In the other
 * direction, each Register attribute names a Get...Handler method, which lazily builds a delegate
 * to a static n_ callback; that callback finds the managed object for the Java reference and calls
 * its virtual member, so a managed override can be reached from Java. Every call depends on
 * Handle, which the public constructor sets before its Java constructor runs.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.Util {
	[global::Android.Runtime.RegisterAttribute ("com/lormevik/util/RDRecentItem", DoNotGenerateAcw=true)]
	public class RDRecentItem : global::Java.Lang.Object {
		/// <summary>
		/// Returns the JNI class handle that _members resolved for this Java class, the same value
		/// that ThresholdClass reports.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		#pragma warning disable 0169
		[global::Android.Runtime.RegisterAttribute ("m_file")]
		protected Java.IO.File MFile {
			// The field lookup key is name plus type descriptor and must match the Java field
			// exactly. GetObjectValue yields a local reference, and TransferLocalRef hands it to
			// GetObject, which then owns it and releases it.
			get { return global::Java.Lang.Object.GetObject<Java.IO.File> (_members.InstanceFields.GetObjectValue ("m_file.Ljava/io/File;", this).Handle, JniHandleOwnership.TransferLocalRef); }
			set {
				// The wrapper is converted to a fresh local reference for the JNI call. The
				// finally block deletes that reference even when SetValue throws; the Java field
				// holds its own reference to the object.
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue ("m_file.Ljava/io/File;", this, new JniObjectReference (local_value));
				} finally {
					JNIEnv.DeleteLocalRef (local_value);
				}
			}
		}
		#pragma warning restore 0169

		#pragma warning disable 0169
		[global::Android.Runtime.RegisterAttribute ("m_pageno")]
		protected int MPageno {
			// Primitive int field read and written by value with descriptor "I", so no JNI
			// references need to be managed here.
			get { return _members.InstanceFields.GetInt32Value ("m_pageno.I", this); }
			set { _members.InstanceFields.SetValue ("m_pageno.I", this, value); }
		}
		#pragma warning restore 0169

		#pragma warning disable 0169
		[global::Android.Runtime.RegisterAttribute ("m_thumb")]
		protected global::Android.Graphics.Bitmap MThumb {
			// Same ownership pattern as MFile, with the Bitmap type descriptor.
			get { return global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (_members.InstanceFields.GetObjectValue ("m_thumb.Landroid/graphics/Bitmap;", this).Handle, JniHandleOwnership.TransferLocalRef); }
			set {
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue ("m_thumb.Landroid/graphics/Bitmap;", this, new JniObjectReference (local_value));
				} finally {
					JNIEnv.DeleteLocalRef (local_value);
				}
			}
		}
		#pragma warning restore 0169

		#pragma warning disable 0169
		[global::Android.Runtime.RegisterAttribute ("m_view")]
		protected global::Android.Widget.RelativeLayout MView {
			// Same ownership pattern as MFile, with the RelativeLayout type descriptor.
			get { return global::Java.Lang.Object.GetObject<global::Android.Widget.RelativeLayout> (_members.InstanceFields.GetObjectValue ("m_view.Landroid/widget/RelativeLayout;", this).Handle, JniHandleOwnership.TransferLocalRef); }
			set {
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue ("m_view.Landroid/widget/RelativeLayout;", this, new JniObjectReference (local_value));
				} finally {
					JNIEnv.DeleteLocalRef (local_value);
				}
			}
		}
		#pragma warning restore 0169

		#pragma warning disable 0169
		[global::Android.Runtime.RegisterAttribute ("m_view_type")]
		protected int MViewType {
			// Primitive int field accessed by value, like MPageno.
			get { return _members.InstanceFields.GetInt32Value ("m_view_type.I", this); }
			set { _members.InstanceFields.SetValue ("m_view_type.I", this, value); }
		}
		#pragma warning restore 0169

		/// <summary>
		/// A single table for the class, shared by every property, method and callback. It binds
		/// the Java class name to this managed type, and the id strings used below are looked up
		/// through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/util/RDRecentItem", typeof (RDRecentItem));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// ThresholdClass and ThresholdType report this binding's Java class and managed type
			// to the base class. Both come from _members, so they stay consistent with class_ref.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object instead of creating one; transfer states whether this
		/// wrapper takes ownership of javaReference.
		/// </summary>
		protected RDRecentItem (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_RDCancel;
#pragma warning disable 0169
		/// <summary>
		/// The delegate is created on first request and cached in cb_RDCancel, so repeated lookups
		/// reuse it. The _JniMarshal_PP_V cast fixes the native shape: env pointer and this pointer
		/// in, nothing out.
		/// </summary>
		static Delegate GetRDCancelHandler ()
		{
			if (cb_RDCancel == null)
				cb_RDCancel = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_RDCancel);
			return cb_RDCancel;
		}

		static void n_RDCancel (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the reference belongs to the Java caller, so the
			// wrapper must not free it.
			global::Com.Lormevik.Util.RDRecentItem __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Util.RDRecentItem> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RDCancel ();
		}
#pragma warning restore 0169

		static Delegate cb_RDDelete;
#pragma warning disable 0169
		static Delegate GetRDDeleteHandler ()
		{
			if (cb_RDDelete == null)
				cb_RDDelete = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_RDDelete);
			return cb_RDDelete;
		}

		static void n_RDDelete (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Util.RDRecentItem __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Util.RDRecentItem> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RDDelete ();
		}
#pragma warning restore 0169

		static Delegate cb_RDGetFile;
#pragma warning disable 0169
		static Delegate GetRDGetFileHandler ()
		{
			if (cb_RDGetFile == null)
				cb_RDGetFile = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_RDGetFile);
			return cb_RDGetFile;
		}

		static IntPtr n_RDGetFile (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Util.RDRecentItem __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Util.RDRecentItem> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed result is turned into a new local reference that Java receives as the
			// return value.
			return JNIEnv.ToLocalJniHandle (__this.RDGetFile ());
		}
#pragma warning restore 0169

		static Delegate cb_RDOpen_Lcom_selmeria_Document_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetRDOpen_Lcom_selmeria_Document_Ljava_lang_String_Handler ()
		{
			if (cb_RDOpen_Lcom_selmeria_Document_Ljava_lang_String_ == null)
				cb_RDOpen_Lcom_selmeria_Document_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_I) n_RDOpen_Lcom_selmeria_Document_Ljava_lang_String_);
			return cb_RDOpen_Lcom_selmeria_Document_Ljava_lang_String_;
		}

		static int n_RDOpen_Lcom_selmeria_Document_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_doc, IntPtr native_password)
		{
			global::Com.Lormevik.Util.RDRecentItem __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Util.RDRecentItem> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Both arguments remain owned by the Java caller. The password becomes a managed
			// string copy, so later changes on the Java side cannot affect it.
			global::Com.Lormevik.Pdf.Document doc = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Pdf.Document> (native_doc, JniHandleOwnership.DoNotTransfer);
			string password = JNIEnv.GetString (native_password, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.RDOpen (doc, password);
			return __ret;
		}
#pragma warning restore 0169

		static Delegate cb_UpdateThumb;
#pragma warning disable 0169
		static Delegate GetUpdateThumbHandler ()
		{
			if (cb_UpdateThumb == null)
				cb_UpdateThumb = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_UpdateThumb);
			return cb_UpdateThumb;
		}

		static void n_UpdateThumb (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Util.RDRecentItem __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Util.RDRecentItem> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.UpdateThumb ();
		}
#pragma warning restore 0169

		static Delegate cb_render;
#pragma warning disable 0169
		static Delegate GetRenderHandler ()
		{
			if (cb_render == null)
				cb_render = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_Render);
			return cb_render;
		}

		static bool n_Render (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Util.RDRecentItem __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Util.RDRecentItem> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Render ();
		}
#pragma warning restore 0169

		static Delegate cb_start_render;
#pragma warning disable 0169
		static Delegate GetStart_renderHandler ()
		{
			if (cb_start_render == null)
				cb_start_render = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Start_render);
			return cb_start_render;
		}

		static void n_Start_render (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Lormevik.Util.RDRecentItem __this = global::Java.Lang.Object.GetObject<global::Com.Lormevik.Util.RDRecentItem> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Start_render ();
		}
#pragma warning restore 0169

		[global::Android.Runtime.RegisterAttribute (".ctor", "(Landroid/content/Context;Lcom/lormevik/util/RDLockerSet;)V", "")]
		public unsafe RDRecentItem (global::Android.Content.Context ctx, global::Com.Lormevik.Util.RDLockerSet lset)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is already non-zero when the Java object existed first and this constructor
			// runs on its behalf. In that case a second Java instance must not be created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Two JNI arguments are packed on the stack; a null ctx or lset is passed to Java
				// as a null reference.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((ctx == null) ? IntPtr.Zero : ((global::Java.Lang.Object) ctx).Handle);
				__args [1] = new JniArgumentValue ((lset == null) ? IntPtr.Zero : ((global::Java.Lang.Object) lset).Handle);
				// StartCreateInstance allocates the Java object for the runtime type, which may be
				// a subclass. SetHandle links it to this wrapper before FinishCreateInstance runs
				// the Java constructor, so Java callbacks made during construction can find this
				// managed object.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Lcom/lormevik/util/RDLockerSet;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Lcom/lormevik/util/RDLockerSet;)V", this, __args);
			} finally {
				// The KeepAlive calls stop ctx and lset from being collected while __args holds
				// only their raw handles.
				global::System.GC.KeepAlive (ctx);
				global::System.GC.KeepAlive (lset);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("RDCancel", "()V", "GetRDCancelHandler")]
		public virtual unsafe void RDCancel ()
		{
			// Methods are looked up by "name.signature". The call passes null arguments because
			// the Java method takes no parameters.
			const global::System.String __id = "RDCancel.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		[global::Android.Runtime.RegisterAttribute ("RDDelete", "()V", "GetRDDeleteHandler")]
		public virtual unsafe void RDDelete ()
		{
			const global::System.String __id = "RDDelete.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		[global::Android.Runtime.RegisterAttribute ("RDGetFile", "()Ljava/io/File;", "GetRDGetFileHandler")]
		public virtual unsafe global::Java.IO.File RDGetFile ()
		{
			const global::System.String __id = "RDGetFile.()Ljava/io/File;";
			try {
				// The returned local reference is handed to the wrapper through TransferLocalRef,
				// so no reference is left behind.
				return global::Java.Lang.Object.GetObject<global::Java.IO.File> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		[global::Android.Runtime.RegisterAttribute ("RDOpen", "(Lcom/lormevik/pdf/Document;Ljava/lang/String;)I", "GetRDOpen_Lcom_selmeria_Document_Ljava_lang_String_Handler")]
		public virtual unsafe int RDOpen (global::Com.Lormevik.Pdf.Document doc, string password)
		{
			const global::System.String __id = "RDOpen.(Lcom/lormevik/pdf/Document;Ljava/lang/String;)I";
			// A local Java string is created from password and deleted in the finally block
			// whether or not the call throws.
			var native_password = JNIEnv.NewString (password);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((doc == null) ? IntPtr.Zero : ((global::Java.Lang.Object) doc).Handle);
				__args [1] = new JniArgumentValue (native_password);
				// The Java method's int result is returned unchanged; what it means is decided on
				// the Java side.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_password);
				// Keeps doc reachable until the call finishes, because __args holds only its
				// handle.
				global::System.GC.KeepAlive (doc);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("UpdateThumb", "()V", "GetUpdateThumbHandler")]
		public virtual unsafe void UpdateThumb ()
		{
			const global::System.String __id = "UpdateThumb.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		[global::Android.Runtime.RegisterAttribute ("render", "()Z", "GetRenderHandler")]
		protected virtual unsafe bool Render ()
		{
			const global::System.String __id = "render.()Z";
			try {
				// The Java method is named render and returns a Java boolean, which is passed
				// straight back.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			} finally {
			}
		}

		[global::Android.Runtime.RegisterAttribute ("start_render", "()V", "GetStart_renderHandler")]
		protected virtual unsafe void Start_render ()
		{
			// Invokes the Java method start_render, which takes no arguments; the managed name
			// Start_render differs only in case.
			const global::System.String __id = "start_render.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}
	}
}
