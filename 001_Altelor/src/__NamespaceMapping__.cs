using System;

// The marshaling delegates the binding generator writes for this assembly: after (IntPtr jnienv,
// IntPtr native__this), L = IntPtr, I = int, Z = bool, F = float, J = long; the letter after the
// last '_' is the return type (V = void).
delegate IntPtr _JniMarshal_PPL_L (IntPtr jnienv, IntPtr klass, IntPtr p0);
delegate void _JniMarshal_PPL_V (IntPtr jnienv, IntPtr klass, IntPtr p0);
delegate IntPtr _JniMarshal_PP_L (IntPtr jnienv, IntPtr klass);
delegate void _JniMarshal_PP_V (IntPtr jnienv, IntPtr klass);
delegate bool _JniMarshal_PP_Z (IntPtr jnienv, IntPtr klass);
