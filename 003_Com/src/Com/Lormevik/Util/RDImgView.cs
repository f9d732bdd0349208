/*
 * Wraps a Java image-view class so .NET code can create it with a context and an attribute set, or
 * wrap an instance that already exists. It adds no methods of its own. Calls inherited from
 * ImageView resolve against this class through the _members table and the threshold properties.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Lormevik.Util {
    // Metadata.xml XPath class reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDImgView']"
    [global::Android.Runtime.Register ("com/lormevik/util/RDImgView", DoNotGenerateAcw=true)]
    public class RDImgView : global::Android.Widget.ImageView {
        /// <summary>
        /// Binds to the Java class com/lormevik/util/RDImgView. The name must match exactly, or
        /// peer lookups fail at run time.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/lormevik/util/RDImgView", typeof (RDImgView));

        /// <summary>
        /// Raw JNI class handle from _members. It hides the base ImageView's class_ref within this
        /// type.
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
        /// Wraps an existing Java object without running its constructor. The transfer argument
        /// decides who owns the reference.
        /// </summary>
        protected RDImgView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.lormevik.util']/class[@name='RDImgView']/constructor[@name='RDImgView' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
        [Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
        public unsafe RDImgView (global::Android.Content.Context? context, global::Android.Util.IAttributeSet? attrs) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Returns early when a Java object is already attached, so a second instance is not
            // created.
            if (Handle != IntPtr.Zero)
                return;
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (attrs == null ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
                // Passing GetType() lets a managed subclass get its own matching Java type. The
                // handle is bound before FinishCreateInstance, so callbacks raised during the Java
                // constructor find this wrapper.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
            } finally {
                // Keeps context and attrs reachable until the JNI calls finish, because only their
                // handles were passed.
                global::System.GC.KeepAlive (context);
                global::System.GC.KeepAlive (attrs);
            }
        }

    }
}
