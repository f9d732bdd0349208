/*
 * Wraps a Java linear-layout class so .NET code can create it and call its RDCollapse and RDExpand
 * methods, and so Java calls to those methods reach managed overrides. Outgoing calls use the
 * _members table and dispatch virtually on the Java object by name and signature. Incoming calls
 * pass through the static n_* functions, whose delegates are created on demand by the handler
 * methods named in the Register attributes. The two methods are independent, and the code here
 * imposes no call order between them.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Lormevik.Util {
    // Metadata.xml XPath class reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDLinearLayout']"
    [global::Android.Runtime.Register ("com/lormevik/util/RDLinearLayout", DoNotGenerateAcw=true)]
    public class RDLinearLayout : global::Android.Widget.LinearLayout {
        /// <summary>
        /// Binds to the Java class com/lormevik/util/RDLinearLayout. Every method lookup below uses
        /// this name plus a "Name.(signature)" string.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/util/RDLinearLayout", typeof (RDLinearLayout));

        /// <summary>
        /// Raw JNI class handle, resolved through _members. It hides LinearLayout's class_ref
        /// within this type.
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
        /// Wraps an already existing Java object. No Java constructor runs, and transfer decides
        /// ownership of the reference.
        /// </summary>
        protected RDLinearLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDLinearLayout']/constructor[@name='RDLinearLayout' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
        [Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
        public unsafe RDLinearLayout (global::Android.Content.Context? context, global::Android.Util.IAttributeSet? attrs) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A handle that is already set means the Java object exists, so the method returns
            // instead of allocating another one.
            if (Handle != IntPtr.Zero)
                return;
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (attrs == null ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
                // Allocates the Java object for GetType(), so a managed subclass gets its matching
                // Java type. The handle is bound before the constructor completes, so early
                // callbacks find this wrapper.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
            } finally {
                global::System.GC.KeepAlive (context);
                global::System.GC.KeepAlive (attrs);
            }
        }

        /// <summary>
        /// Delegate for Java-to-managed calls of RDCollapse, created on first request and then
        /// reused.
        /// </summary>
        static Delegate cb_RDCollapse;
#pragma warning disable 0169
        /// <summary>
        /// Named in the Register attribute on RDCollapse. The runtime uses it when a managed
        /// subclass overrides that method.
        /// </summary>
        static Delegate GetRDCollapseHandler ()
        {
            if (cb_RDCollapse == null)
                cb_RDCollapse = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RDCollapse);
            return cb_RDCollapse;
        }

        /// <summary>
        /// Maps the Java 'this' to its managed wrapper without taking over the reference, then
        /// calls the virtual RDCollapse so an override runs.
        /// </summary>
        static void n_RDCollapse (IntPtr jnienv, IntPtr native__this)
        {
            Com.Lormevik.Util.RDLinearLayout __this = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDLinearLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.RDCollapse ();
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDLinearLayout']/method[@name='RDCollapse' and count(parameter)=0]"
        [Register ("RDCollapse", "()V", "GetRDCollapseHandler")]
        public virtual unsafe void RDCollapse ()
        {
            // Calls the Java method RDCollapse()V virtually with no arguments.
            _members.InstanceMethods.InvokeVirtualVoidMethod ("RDCollapse.()V", this, null);
        }

        static Delegate cb_RDExpand;
#pragma warning disable 0169
        /// <summary>
        /// Builds the RDExpand delegate the first time it is requested, in the same way as the
        /// RDCollapse handler.
        /// </summary>
        static Delegate GetRDExpandHandler ()
        {
            if (cb_RDExpand == null)
                cb_RDExpand = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RDExpand);
            return cb_RDExpand;
        }

        /// <summary>
        /// Java-to-managed entry for RDExpand. It resolves the wrapper and calls the virtual
        /// method.
        /// </summary>
        static void n_RDExpand (IntPtr jnienv, IntPtr native__this)
        {
            Com.Lormevik.Util.RDLinearLayout __this = global::Java.Lang.Object.GetObject<Com.Lormevik.Util.RDLinearLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.RDExpand ();
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDLinearLayout']/method[@name='RDExpand' and count(parameter)=0]"
        [Register ("RDExpand", "()V", "GetRDExpandHandler")]
        public virtual unsafe void RDExpand ()
        {
            // Calls the Java method RDExpand()V virtually with no arguments.
            _members.InstanceMethods.InvokeVirtualVoidMethod ("RDExpand.()V", this, null);
        }

    }
}
