/*
 * Wraps a Java list-view class so .NET code can create it and call its IsEmpty, Remove,
 * SetListener and Update methods, and so Java can call back into managed overrides of those
 * methods. Outgoing calls go through the static _members table, which finds each Java method by a
 * "Name.(signature)" string and dispatches it on the Java object. Incoming calls arrive at the
 * static n_* functions. The runtime gets their delegates from the Get*Handler methods named in
 * each Register attribute, and each n_* maps raw JNI handles back to managed objects before
 * calling the matching virtual member. The nested listener interface is bridged both ways:
 * IOnFilesListenerInvoker forwards calls to a listener implemented in Java, and
 * IOnFilesListenerImplementor is a Java-visible object that turns Java callbacks into .NET handler
 * calls.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Lormevik.Util {
    // Metadata.xml XPath class reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDFilesView']"
    [global::Android.Runtime.Register ("com/lormevik/util/RDFilesView", DoNotGenerateAcw=true)]
    public class RDFilesView : global::Android.Widget.ListView {
        /// <summary>
        /// Binds this type to the Java class by its JNI name. Every lookup and call in this class
        /// goes through this table, so the name must match the Java class exactly or the lookups
        /// fail at run time.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/util/RDFilesView", typeof (RDFilesView));

        /// <summary>
        /// Raw JNI handle of the Java class, resolved through _members. The 'new' modifier hides
        /// ListView's own class_ref, so code in this type sees this class rather than the base
        /// view's.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Gives the runtime this class's member table, so helpers inherited from the base view
        /// resolve members against this Java class.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// Together with ThresholdType, this marks where this binding's own class begins. The
        /// runtime compares the object's actual managed type with this type when it chooses how to
        /// dispatch a call.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override IntPtr ThresholdClass {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override global::System.Type ThresholdType {
            get {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// Used by the runtime to wrap a Java object that already exists, so no Java constructor
        /// runs here. The transfer argument decides whether the wrapper takes over the JNI
        /// reference it is given.
        /// </summary>
        protected RDFilesView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDFilesView']/constructor[@name='RDFilesView' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
        [Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
        public unsafe RDFilesView (global::Android.Content.Context? context, global::Android.Util.IAttributeSet? attrs) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A handle that is already set means a Java object is already attached to this
            // wrapper, so the method returns instead of creating a second one.
            if (Handle != IntPtr.Zero)
                return;
            try {
                // The arguments sit in a stack buffer in the order of the Java signature. A null
                // context or attrs is passed as a null Java reference.
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (attrs == null ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
                // Passing GetType() lets a managed subclass get its matching Java type instead of
                // the base class. The Java constructor runs in two phases, with allocation here
                // and completion in FinishCreateInstance.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", GetType (), __args);
                // The handle is bound before FinishCreateInstance, so any callback raised during
                // the Java constructor finds this wrapper. TransferLocalRef lets the wrapper take
                // over the local reference.
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
            } finally {
                // Only the raw handles of context and attrs were copied into the buffer. These
                // calls keep both objects reachable until the JNI calls above have returned.
                global::System.GC.KeepAlive (context);
                global::System.GC.KeepAlive (attrs);
            }
        }

        /// <summary>
        /// Delegate for Java-to-managed calls of IsEmpty. It is built on first request and reused
        /// after that.
        /// </summary>
        static Delegate cb_IsEmpty;
#pragma warning disable 0169
        /// <summary>
        /// Named in the Register attribute on IsEmpty. The runtime asks for it when a managed
        /// subclass overrides the getter, so Java calls reach that override.
        /// </summary>
        static Delegate GetIsEmptyHandler ()
        {
            if (cb_IsEmpty == null)
                cb_IsEmpty = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsEmpty);
            return cb_IsEmpty;
        }

        /// <summary>
        /// Maps the Java 'this' to its managed wrapper without taking over the reference, then
        /// reads the virtual IsEmpty, so the Java caller gets the override's answer.
        /// </summary>
        static bool n_IsEmpty (IntPtr jnienv, IntPtr native__this)
        {
            Com.Lormevik.Util.RDFilesView __this = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDFilesView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.IsEmpty;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDFilesView']/method[@name='IsEmpty' and count(parameter)=0]"
        public virtual unsafe bool IsEmpty {
            [Register ("IsEmpty", "()Z", "GetIsEmptyHandler")]
            get {
                // Calls the Java method IsEmpty()Z virtually with no arguments and returns its
                // boolean result.
                return _members.InstanceMethods.InvokeVirtualBooleanMethod ("IsEmpty.()Z", this, null);
            }
        }

        /// <summary>
        /// Delegate for Java-to-managed calls of Remove, built once by the handler method below.
        /// </summary>
        static Delegate cb_Remove_Lcom_lormevik_util_RDFilesItem_;
#pragma warning disable 0169
        static Delegate GetRemove_Lcom_lormevik_util_RDFilesItem_Handler ()
        {
            if (cb_Remove_Lcom_lormevik_util_RDFilesItem_ == null)
                cb_Remove_Lcom_lormevik_util_RDFilesItem_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Remove_Lcom_lormevik_util_RDFilesItem_);
            return cb_Remove_Lcom_lormevik_util_RDFilesItem_;
        }

        /// <summary>
        /// Entry point from Java for Remove. Both handles are mapped without ownership transfer, so
        /// the Java side keeps its references.
        /// </summary>
        static void n_Remove_Lcom_lormevik_util_RDFilesItem_ (IntPtr jnienv, IntPtr native__this, IntPtr native_item)
        {
            Com.Lormevik.Util.RDFilesView __this = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDFilesView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // A null item handle from Java gives a null item here, and that null is passed on to
            // Remove.
            Com.Lormevik.Util.RDFilesItem? item = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDFilesItem> (native_item, JniHandleOwnership.DoNotTransfer);
            __this.Remove (item);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDFilesView']/method[@name='Remove' and count(parameter)=1 and parameter[1][@type='com.lormevik.util.RDFilesItem']]"
        [Register ("Remove", "(Lcom/lormevik/util/RDFilesItem;)V", "GetRemove_Lcom_lormevik_util_RDFilesItem_Handler")]
        public virtual unsafe void Remove (global::Com.Lormevik.Util.RDFilesItem? item)
        {
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null item is sent to Java as a null reference. What the Java method then does
                // with it is decided on the Java side.
                __args [0] = new JniArgumentValue (item == null ? IntPtr.Zero : ((global::Java.Lang.Object) item).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("Remove.(Lcom/lormevik/util/RDFilesItem;)V", this, __args);
            } finally {
                // Keeps the item reachable until the Java call returns, because only its raw
                // handle is in the argument buffer.
                global::System.GC.KeepAlive (item);
            }
        }

        /// <summary>
        /// Delegate for Java-to-managed calls of SetListener, created lazily by the handler method
        /// below.
        /// </summary>
        static Delegate cb_SetListener_Lcom_lormevik_util_RDLockerSet_Lcom_lormevik_util_RDFilesView_OnFilesListener_;
#pragma warning disable 0169
        static Delegate GetSetListener_Lcom_lormevik_util_RDLockerSet_Lcom_lormevik_util_RDFilesView_OnFilesListener_Handler ()
        {
            if (cb_SetListener_Lcom_lormevik_util_RDLockerSet_Lcom_lormevik_util_RDFilesView_OnFilesListener_ == null)
                cb_SetListener_Lcom_lormevik_util_RDLockerSet_Lcom_lormevik_util_RDFilesView_OnFilesListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetListener_Lcom_lormevik_util_RDLockerSet_Lcom_lormevik_util_RDFilesView_OnFilesListener_);
            return cb_SetListener_Lcom_lormevik_util_RDLockerSet_Lcom_lormevik_util_RDFilesView_OnFilesListener_;
        }

        /// <summary>
        /// Entry point from Java for SetListener. It resolves the view, the RDLockerSet and the
        /// listener to managed objects before making the virtual call.
        /// </summary>
        static void n_SetListener_Lcom_lormevik_util_RDLockerSet_Lcom_lormevik_util_RDFilesView_OnFilesListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_lset, IntPtr native_listener)
        {
            Com.Lormevik.Util.RDFilesView __this = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDFilesView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            Com.Lormevik.Util.RDLockerSet? lset = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDLockerSet> (native_lset, JniHandleOwnership.DoNotTransfer);
            // The listener is resolved as the interface type. If no managed peer exists yet, the
            // runtime can wrap the Java listener in IOnFilesListenerInvoker, the type named in the
            // interface's Register attribute.
            Com.Lormevik.Util.RDFilesView.IOnFilesListener? listener = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDFilesView.IOnFilesListener> (native_listener, JniHandleOwnership.DoNotTransfer);
            __this.SetListener (lset, listener);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDFilesView']/method[@name='SetListener' and count(parameter)=2 and parameter[1][@type='com.lormevik.util.RDLockerSet'] and parameter[2][@type='com.lormevik.util.RDFilesView.OnFilesListener']]"
        [Register ("SetListener", "(Lcom/lormevik/util/RDLockerSet;Lcom/lormevik/util/RDFilesView$OnFilesListener;)V", "GetSetListener_Lcom_lormevik_util_RDLockerSet_Lcom_lormevik_util_RDFilesView_OnFilesListener_Handler")]
        public virtual unsafe void SetListener (global::Com.Lormevik.Util.RDLockerSet? lset, global::Com.Lormevik.Util.RDFilesView.IOnFilesListener? listener)
        {
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                // Either argument may be null and is then passed as a null Java reference. The
                // order follows the Java signature, with the locker set first and the listener
                // second.
                __args [0] = new JniArgumentValue (lset == null ? IntPtr.Zero : ((global::Java.Lang.Object) lset).Handle);
                __args [1] = new JniArgumentValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("SetListener.(Lcom/lormevik/util/RDLockerSet;Lcom/lormevik/util/RDFilesView$OnFilesListener;)V", this, __args);
            } finally {
                // Keeps both arguments alive for the duration of the Java call.
                global::System.GC.KeepAlive (lset);
                global::System.GC.KeepAlive (listener);
            }
        }

        /// <summary>
        /// Delegate for Java-to-managed calls of Update, created on first request.
        /// </summary>
        static Delegate cb_Update;
#pragma warning disable 0169
        static Delegate GetUpdateHandler ()
        {
            if (cb_Update == null)
                cb_Update = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Update);
            return cb_Update;
        }

        /// <summary>
        /// Entry point from Java for Update. It finds the managed wrapper and calls its virtual
        /// Update, so a managed override runs.
        /// </summary>
        static void n_Update (IntPtr jnienv, IntPtr native__this)
        {
            Com.Lormevik.Util.RDFilesView __this = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDFilesView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.Update ();
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDFilesView']/method[@name='Update' and count(parameter)=0]"
        [Register ("Update", "()V", "GetUpdateHandler")]
        public virtual unsafe void Update ()
        {
            // Calls the Java method Update()V virtually with no arguments.
            _members.InstanceMethods.InvokeVirtualVoidMethod ("Update.()V", this, null);
        }

        // Metadata.xml XPath interface reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDFilesView']/interface[@name='RDFilesView.OnFilesListener']"
        [Register ("com/lormevik/util/RDFilesView$OnFilesListener", "", "Com.Lormevik.Util.RDFilesView/IOnFilesListenerInvoker")]
        public interface IOnFilesListener : IJavaObject, global::System.IDisposable, IJavaPeerable {

            /// <summary>
            /// Each Register entry gives the Java method name, its JNI signature and the handler on
            /// IOnFilesListenerInvoker that serves Java calls when a managed class implements this
            /// interface.
            /// </summary>
            [Register ("OnItemAdded", "()V", "GetOnItemAddedHandler:Com.Lormevik.Util.RDFilesView/IOnFilesListenerInvoker, SelmeRia-Xamarin")]
            void OnItemAdded ();

            /// <summary>
            /// p0 is the item, and p1 is an int that is passed through unchanged from Java.
            /// </summary>
            [Register ("OnItemClick", "(Lcom/lormevik/util/RDFilesItem;I)V", "GetOnItemClick_Lcom_lormevik_util_RDFilesItem_IHandler:Com.Lormevik.Util.RDFilesView/IOnFilesListenerInvoker, SelmeRia-Xamarin")]
            void OnItemClick (global::Com.Lormevik.Util.RDFilesItem p0, int p1);

            [Register ("OnItemMore", "(Lcom/lormevik/util/RDFilesItem;I)V", "GetOnItemMore_Lcom_lormevik_util_RDFilesItem_IHandler:Com.Lormevik.Util.RDFilesView/IOnFilesListenerInvoker, SelmeRia-Xamarin")]
            void OnItemMore (global::Com.Lormevik.Util.RDFilesItem p0, int p1);
        }

        /// <summary>
        /// Wraps a Java object that implements the listener, so .NET code can call it through
        /// IOnFilesListener. Calls go through JNIEnv to methods looked up on that object's own
        /// class.
        /// </summary>
        [Register ("com/lormevik/util/RDFilesView$OnFilesListener", DoNotGenerateAcw=true)]
        internal class IOnFilesListenerInvoker : global::Java.Lang.Object, IOnFilesListener {

            /// <summary>
            /// Global reference to the wrapped object's concrete class rather than the interface.
            /// Method IDs are looked up on it, and Dispose releases it.
            /// </summary>
            IntPtr class_ref;

            /// <summary>
            /// Handle of the interface class itself. Within the invoker it is read only by
            /// Validate, to type-check incoming handles.
            /// </summary>
            static IntPtr java_class_ref {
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
                // Returns the wrapped object's concrete class, which is set up in the constructor.
                get { return class_ref; }
            }

            [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
            protected override global::System.Type ThresholdType {
                get { return _members.ManagedPeerType; }
            }

            /// <summary>
            /// Returns the managed peer for a Java handle, typed as the listener interface.
            /// </summary>
            public static IOnFilesListener? GetObject (IntPtr handle, JniHandleOwnership transfer)
            {
                return global::Java.Lang.Object.GetObject<IOnFilesListener> (handle, transfer);
            }

            /// <summary>
            /// Runs before the base constructor takes the handle. A Java object that does not
            /// implement the interface throws InvalidCastException naming its actual class, and the
            /// invoker is never built.
            /// </summary>
            static IntPtr Validate (IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                    throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                            JNIEnv.GetClassNameFromInstance (handle), "com.lormevik.util.RDFilesView.OnFilesListener"));
                return handle;
            }

            /// <summary>
            /// Deletes the global class reference only while it is non-zero and then zeroes the
            /// field, so a repeated Dispose skips the delete. Base disposal then handles the object
            /// handle.
            /// </summary>
            protected override void Dispose (bool disposing)
            {
                if (this.class_ref != IntPtr.Zero)
                    JNIEnv.DeleteGlobalRef (this.class_ref);
                this.class_ref = IntPtr.Zero;
                base.Dispose (disposing);
            }

            public IOnFilesListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
            {
                // GetObjectClass returns a local reference that is valid only within the current
                // JNI frame. It is promoted to a global reference so it can be kept in the field,
                // and the local reference is freed at once.
                IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
                this.class_ref = JNIEnv.NewGlobalRef (local_ref);
                JNIEnv.DeleteLocalRef (local_ref);
            }

            static Delegate cb_OnItemAdded;
#pragma warning disable 0169
            static Delegate GetOnItemAddedHandler ()
            {
                if (cb_OnItemAdded == null)
                    cb_OnItemAdded = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnItemAdded);
                return cb_OnItemAdded;
            }

            /// <summary>
            /// Called from Java when a managed class implementing the interface receives
            /// OnItemAdded. It finds that managed object and calls its method.
            /// </summary>
            static void n_OnItemAdded (IntPtr jnienv, IntPtr native__this)
            {
                Com.Lormevik.Util.RDFilesView.IOnFilesListener __this = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDFilesView.IOnFilesListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                __this.OnItemAdded ();
            }
#pragma warning restore 0169

            /// <summary>
            /// Method ID cached per invoker instance on first call. It belongs to the object's own
            /// class, so it is not shared between instances.
            /// </summary>
            IntPtr id_OnItemAdded;
            public void OnItemAdded ()
            {
                if (id_OnItemAdded == IntPtr.Zero)
                    id_OnItemAdded = JNIEnv.GetMethodID (class_ref, "OnItemAdded", "()V");
                JNIEnv.CallVoidMethod (Handle, id_OnItemAdded);
            }

            static Delegate cb_OnItemClick_Lcom_lormevik_util_RDFilesItem_I;
#pragma warning disable 0169
            static Delegate GetOnItemClick_Lcom_lormevik_util_RDFilesItem_IHandler ()
            {
                if (cb_OnItemClick_Lcom_lormevik_util_RDFilesItem_I == null)
                    cb_OnItemClick_Lcom_lormevik_util_RDFilesItem_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_OnItemClick_Lcom_lormevik_util_RDFilesItem_I);
                return cb_OnItemClick_Lcom_lormevik_util_RDFilesItem_I;
            }

            /// <summary>
            /// Only the item handle needs mapping to a managed RDFilesItem. The int arrives as a
            /// plain value.
            /// </summary>
            static void n_OnItemClick_Lcom_lormevik_util_RDFilesItem_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
            {
                Com.Lormevik.Util.RDFilesView.IOnFilesListener __this = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDFilesView.IOnFilesListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                global::Com.Lormevik.Util.RDFilesItem p0 = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDFilesItem> (native_p0, JniHandleOwnership.DoNotTransfer)!;
                __this.OnItemClick (p0, p1);
            }
#pragma warning restore 0169

            IntPtr id_OnItemClick_Lcom_lormevik_util_RDFilesItem_I;
            public unsafe void OnItemClick (global::Com.Lormevik.Util.RDFilesItem p0, int p1)
            {
                // The method ID is looked up on first use and then reused for later calls on this
                // invoker.
                if (id_OnItemClick_Lcom_lormevik_util_RDFilesItem_I == IntPtr.Zero)
                    id_OnItemClick_Lcom_lormevik_util_RDFilesItem_I = JNIEnv.GetMethodID (class_ref, "OnItemClick", "(Lcom/lormevik/util/RDFilesItem;I)V");
                // Two JValue slots in signature order hold the item as an object reference and the
                // int as a value. A null item is sent as a null reference.
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                __args [1] = new JValue (p1);
                JNIEnv.CallVoidMethod (Handle, id_OnItemClick_Lcom_lormevik_util_RDFilesItem_I, __args);
            }

            static Delegate cb_OnItemMore_Lcom_lormevik_util_RDFilesItem_I;
#pragma warning disable 0169
            static Delegate GetOnItemMore_Lcom_lormevik_util_RDFilesItem_IHandler ()
            {
                if (cb_OnItemMore_Lcom_lormevik_util_RDFilesItem_I == null)
                    cb_OnItemMore_Lcom_lormevik_util_RDFilesItem_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_OnItemMore_Lcom_lormevik_util_RDFilesItem_I);
                return cb_OnItemMore_Lcom_lormevik_util_RDFilesItem_I;
            }

            /// <summary>
            /// Java-to-managed path for OnItemMore, built the same way as OnItemClick.
            /// </summary>
            static void n_OnItemMore_Lcom_lormevik_util_RDFilesItem_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
            {
                Com.Lormevik.Util.RDFilesView.IOnFilesListener __this = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDFilesView.IOnFilesListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                global::Com.Lormevik.Util.RDFilesItem p0 = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDFilesItem> (native_p0, JniHandleOwnership.DoNotTransfer)!;
                __this.OnItemMore (p0, p1);
            }
#pragma warning restore 0169

            IntPtr id_OnItemMore_Lcom_lormevik_util_RDFilesItem_I;
            public unsafe void OnItemMore (global::Com.Lormevik.Util.RDFilesItem p0, int p1)
            {
                if (id_OnItemMore_Lcom_lormevik_util_RDFilesItem_I == IntPtr.Zero)
                    id_OnItemMore_Lcom_lormevik_util_RDFilesItem_I = JNIEnv.GetMethodID (class_ref, "OnItemMore", "(Lcom/lormevik/util/RDFilesItem;I)V");
                // Arguments are laid out in the same way as for OnItemClick, as the item reference
                // first and the int second.
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                __args [1] = new JValue (p1);
                JNIEnv.CallVoidMethod (Handle, id_OnItemMore_Lcom_lormevik_util_RDFilesItem_I, __args);
            }

            /// <summary>
            /// Member table for the listener interface. It supplies java_class_ref and
            /// JniPeerMembers for the invoker.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/util/RDFilesView$OnFilesListener", typeof (IOnFilesListenerInvoker));
        }

        /// <summary>
        /// Passes the two OnItemClick arguments unchanged to OnItemClickHandler subscribers: P0 is
        /// the item and P1 is the int.
        /// </summary>
        public class ItemClickEventArgs : global::System.EventArgs {

            global::Com.Lormevik.Util.RDFilesItem p0;
            int p1;

            public ItemClickEventArgs (global::Com.Lormevik.Util.RDFilesItem p0, int p1)
            {
                this.p0 = p0;
                this.p1 = p1;
            }

            public global::Com.Lormevik.Util.RDFilesItem P0 {
                get { return p0; }
            }

            public int P1 {
                get { return p1; }
            }
        }

        /// <summary>
        /// Passes the two OnItemMore arguments unchanged to OnItemMoreHandler subscribers, in the
        /// same layout as ItemClickEventArgs.
        /// </summary>
        public class ItemMoreEventArgs : global::System.EventArgs {

            global::Com.Lormevik.Util.RDFilesItem p0;
            int p1;

            public ItemMoreEventArgs (global::Com.Lormevik.Util.RDFilesItem p0, int p1)
            {
                this.p0 = p0;
                this.p1 = p1;
            }

            public global::Com.Lormevik.Util.RDFilesItem P0 {
                get { return p0; }
            }

            public int P1 {
                get { return p1; }
            }
        }

        /// <summary>
        /// Java-visible listener that raises its callbacks as .NET handler calls. The sender given
        /// at construction is passed as the sender on every call.
        /// </summary>
        [global::Android.Runtime.Register ("mono/com/lormevik/util/RDFilesView_OnFilesListenerImplementor")]
        internal sealed class IOnFilesListenerImplementor : global::Java.Lang.Object, IOnFilesListener {

            object sender;

            /// <summary>
            /// The Java object is created through its no-argument constructor in two phases, and
            /// the wrapper takes over the local reference before sender is stored.
            /// </summary>
            public IOnFilesListenerImplementor (object sender) : 
                    base (
                        global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/lormevik/util/RDFilesView_OnFilesListenerImplementor", "()V"),
                        JniHandleOwnership.TransferLocalRef)
            {
                global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
                this.sender = sender;
            }

            /// <summary>
            /// Public delegate fields that subscribers attach to directly. A null field means the
            /// matching callback from Java does nothing.
            /// </summary>
            public System.EventHandler OnItemAddedHandler;
            public void OnItemAdded ()
            {
                // The field is copied to a local first, so a handler that is cleared between the
                // check and the call cannot cause a null invocation.
                var __h = OnItemAddedHandler;
                if (__h != null)
                    __h (sender, new System.EventArgs ());
            }

            public System.EventHandler<ItemClickEventArgs> OnItemClickHandler;
            public void OnItemClick (global::Com.Lormevik.Util.RDFilesItem p0, int p1)
            {
                // Same copy-then-check pattern, with the item and the int wrapped in
                // ItemClickEventArgs.
                var __h = OnItemClickHandler;
                if (__h != null)
                    __h (sender, new ItemClickEventArgs (p0, p1));
            }

            public System.EventHandler<ItemMoreEventArgs> OnItemMoreHandler;
            public void OnItemMore (global::Com.Lormevik.Util.RDFilesItem p0, int p1)
            {
                // Same pattern for OnItemMore, using ItemMoreEventArgs.
                var __h = OnItemMoreHandler;
                if (__h != null)
                    __h (sender, new ItemMoreEventArgs (p0, p1));
            }

            /// <summary>
            /// True only when all three handler fields are null, for example after the last
            /// subscriber is removed. A caller can use it to tell that this listener no longer
            /// forwards anything.
            /// </summary>
            internal static bool __IsEmpty (IOnFilesListenerImplementor value)
            {
                return value.OnItemAddedHandler == null && value.OnItemClickHandler == null && value.OnItemMoreHandler == null;
            }
        }
    }
}
