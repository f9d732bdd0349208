/*
 * Declares delegate types for native method signatures that cross JNI. Each takes the JNI
 * environment pointer and a second IntPtr for the Java object or class, then the Java arguments,
 * with Java objects passed as IntPtr handles. They sit outside any namespace and carry no access
 * modifier, so they are internal to the assembly and any file in it can name them unqualified.
 */
using System;

// The marshaling delegates the binding generator writes for this assembly: after (IntPtr jnienv,
// IntPtr native__this), L = IntPtr, I = int, Z = bool, F = float, J = long; the letter after the
// last '_' is the return type (V = void).
delegate void _JniMarshal_PPFZ_V (IntPtr jnienv, IntPtr klass, float p0, bool p1);
delegate IntPtr _JniMarshal_PPIFI_L (IntPtr jnienv, IntPtr klass, int p0, float p1, int p2);
delegate IntPtr _JniMarshal_PPIFZ_L (IntPtr jnienv, IntPtr klass, int p0, float p1, bool p2);
/// <summary>
/// Reading a name: PPIIFFFF_Z means two ints and then four floats after the two pointers, returning
/// bool, exactly as the parameter list shows.
/// </summary>
delegate bool _JniMarshal_PPIIFFFF_Z (IntPtr jnienv, IntPtr klass, int p0, int p1, float p2, float p3, float p4, float p5);
delegate void _JniMarshal_PPIIL_V (IntPtr jnienv, IntPtr klass, int p0, int p1, IntPtr p2);
delegate int _JniMarshal_PPII_I (IntPtr jnienv, IntPtr klass, int p0, int p1);
delegate IntPtr _JniMarshal_PPII_L (IntPtr jnienv, IntPtr klass, int p0, int p1);
delegate void _JniMarshal_PPII_V (IntPtr jnienv, IntPtr klass, int p0, int p1);
delegate bool _JniMarshal_PPII_Z (IntPtr jnienv, IntPtr klass, int p0, int p1);
delegate int _JniMarshal_PPI_I (IntPtr jnienv, IntPtr klass, int p0);
delegate IntPtr _JniMarshal_PPI_L (IntPtr jnienv, IntPtr klass, int p0);
delegate void _JniMarshal_PPI_V (IntPtr jnienv, IntPtr klass, int p0);
delegate bool _JniMarshal_PPJLIIIIIIII_Z (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9);
delegate void _JniMarshal_PPJ_V (IntPtr jnienv, IntPtr klass, long p0);
delegate void _JniMarshal_PPLIIIIFFF_V (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2, int p3, int p4, float p5, float p6, float p7);
delegate void _JniMarshal_PPLIII_V (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2, int p3);
delegate void _JniMarshal_PPLII_V (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2);
delegate void _JniMarshal_PPLLIII_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, int p2, int p3, int p4);
delegate void _JniMarshal_PPLLI_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, int p2);
delegate int _JniMarshal_PPLL_I (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
delegate void _JniMarshal_PPLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
delegate void _JniMarshal_PPLZZ_V (IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1, bool p2);
delegate IntPtr _JniMarshal_PPL_L (IntPtr jnienv, IntPtr klass, IntPtr p0);
delegate void _JniMarshal_PPL_V (IntPtr jnienv, IntPtr klass, IntPtr p0);
delegate void _JniMarshal_PPZ_V (IntPtr jnienv, IntPtr klass, bool p0);
delegate int _JniMarshal_PP_I (IntPtr jnienv, IntPtr klass);
delegate IntPtr _JniMarshal_PP_L (IntPtr jnienv, IntPtr klass);
delegate void _JniMarshal_PP_V (IntPtr jnienv, IntPtr klass);
delegate bool _JniMarshal_PP_Z (IntPtr jnienv, IntPtr klass);
