/*
 * Exposes the static configuration fields and static helper methods of a Java class to C# through
 * JNI. Each property reads or writes one Java static field on every access and keeps no managed
 * cache, so a value set here is exactly what Java code reads next, and a change made in Java shows
 * up on the next read here. Each method packs its arguments into a stack buffer of
 * JniArgumentValue and turns strings and float arrays into JNI local references. It then calls the
 * static Java method through the shared _members lookup and releases those references in a finally
 * block.
 */
using System;
using System.Text;
using Android.Runtime;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Database;
using Java.Interop;

namespace Com.Lormevik.Pdf
{
	/// <summary>
	/// Managed view of the Java class com/lormevik/pdf/Global. DoNotGenerateAcw means no Java
	/// wrapper is generated for this class, so the Java class must already exist in the app. Almost
	/// every member reaches Java static state directly, so any change applies process-wide and is
	/// seen by Java code that reads the field afterwards.
	/// </summary>
	[global::Android.Runtime.Register ("com/lormevik/pdf/Global", DoNotGenerateAcw=true)]
	public class Global : global::Java.Lang.Object
	{
		/// <summary>
		/// Field lookups use a key of the form name.signature. The JNI type code after the dot must
		/// match the declared type of the Java field, here Z for boolean. A mismatch is not caught
		/// at build time; it fails when the property is first used at run time.
		/// </summary>
		[global::Android.Runtime.Register ("debug_mode")]
		public static bool DebugMode
		{
			// Every read is a fresh JNI call, so reading the property twice in a row can give two
			// different values if Java code changes the field in between.
			get { return _members.StaticFields.GetBooleanValue ("debug_mode.Z"); }
			// The write goes straight into the Java static field and raises no change
			// notification, so Java code sees it only the next time it reads the field.
			set { _members.StaticFields.SetValue ("debug_mode.Z", value); }
		}

		/// <summary>
		/// F marks a Java float field. Both sides use a 32-bit float, so the value crosses JNI with
		/// no conversion or rounding.
		/// </summary>
		[global::Android.Runtime.Register ("fling_dis")]
		public static float FlingDis
		{
			get { return _members.StaticFields.GetSingleValue ("fling_dis.F"); }
			set { _members.StaticFields.SetValue ("fling_dis.F", value); }
		}

		[global::Android.Runtime.Register ("fling_speed")]
		public static float FlingSpeed
		{
			get { return _members.StaticFields.GetSingleValue ("fling_speed.F"); }
			set { _members.StaticFields.SetValue ("fling_speed.F", value); }
		}

		[global::Android.Runtime.Register ("gridview_icon_color")]
		public static int GridviewIconColor
		{
			get { return _members.StaticFields.GetInt32Value ("gridview_icon_color.I"); }
			set { _members.StaticFields.SetValue ("gridview_icon_color.I", value); }
		}

		/// <summary>
		/// Object fields use the full JNI descriptor Ljava/lang/String;, and the trailing semicolon
		/// is part of it. Leaving it out makes the field lookup fail.
		/// </summary>
		[global::Android.Runtime.Register ("g_annot_def_author")]
		public static string GAnnotDefAuthor
		{
			get {
				// GetObjectValue returns a new local reference. TransferLocalRef lets GetString
				// copy the characters into a managed string and then release that reference, so
				// repeated reads do not fill the JNI local reference table.
				return JNIEnv.GetString (_members.StaticFields.GetObjectValue ("g_annot_def_author.Ljava/lang/String;").Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				// NewString builds a Java string from the managed value and returns a local
				// reference that this setter owns until the finally block.
				IntPtr jnivalue = JNIEnv.NewString (value);
				try {
					// The Java field keeps its own reference to the string, so the local reference
					// can be deleted as soon as SetValue returns.
					_members.StaticFields.SetValue ("g_annot_def_author.Ljava/lang/String;", new JniObjectReference (jnivalue));
				} finally {
					// This runs even when SetValue throws, so a failed write still frees the local
					// reference.
					JNIEnv.DeleteLocalRef (jnivalue);
				}
			}
		}

		[global::Android.Runtime.Register ("g_annot_highlight_clr")]
		public static int GAnnotHighlightClr
		{
			get { return _members.StaticFields.GetInt32Value ("g_annot_highlight_clr.I"); }
			set { _members.StaticFields.SetValue ("g_annot_highlight_clr.I", value); }
		}

		[global::Android.Runtime.Register ("g_annot_lock")]
		public static bool GAnnotLock
		{
			get { return _members.StaticFields.GetBooleanValue ("g_annot_lock.Z"); }
			set { _members.StaticFields.SetValue ("g_annot_lock.Z", value); }
		}

		[global::Android.Runtime.Register ("g_annot_readonly")]
		public static bool GAnnotReadonly
		{
			get { return _members.StaticFields.GetBooleanValue ("g_annot_readonly.Z"); }
			set { _members.StaticFields.SetValue ("g_annot_readonly.Z", value); }
		}

		[global::Android.Runtime.Register ("g_annot_squiggle_clr")]
		public static int GAnnotSquiggleClr
		{
			get { return _members.StaticFields.GetInt32Value ("g_annot_squiggle_clr.I"); }
			set { _members.StaticFields.SetValue ("g_annot_squiggle_clr.I", value); }
		}

		[global::Android.Runtime.Register ("g_annot_strikeout_clr")]
		public static int GAnnotStrikeoutClr
		{
			get { return _members.StaticFields.GetInt32Value ("g_annot_strikeout_clr.I"); }
			set { _members.StaticFields.SetValue ("g_annot_strikeout_clr.I", value); }
		}

		/// <summary>
		/// Writing this property only stores an int in the Java field. SetAnnotTransparency further
		/// down is a separate Java method call, and nothing in this class links the two.
		/// </summary>
		[global::Android.Runtime.Register ("g_annot_transparency")]
		public static int GAnnotTransparency
		{
			get { return _members.StaticFields.GetInt32Value ("g_annot_transparency.I"); }
			set { _members.StaticFields.SetValue ("g_annot_transparency.I", value); }
		}

		[global::Android.Runtime.Register ("g_annot_underline_clr")]
		public static int GAnnotUnderlineClr
		{
			get { return _members.StaticFields.GetInt32Value ("g_annot_underline_clr.I"); }
			set { _members.StaticFields.SetValue ("g_annot_underline_clr.I", value); }
		}

		[global::Android.Runtime.Register ("g_auto_launch_link")]
		public static bool GAutoLaunchLink
		{
			get { return _members.StaticFields.GetBooleanValue ("g_auto_launch_link.Z"); }
			set { _members.StaticFields.SetValue ("g_auto_launch_link.Z", value); }
		}

		[global::Android.Runtime.Register ("g_auto_save_doc")]
		public static bool GAutoSaveDoc
		{
			get { return _members.StaticFields.GetBooleanValue ("g_auto_save_doc.Z"); }
			set { _members.StaticFields.SetValue ("g_auto_save_doc.Z", value); }
		}

		[global::Android.Runtime.Register ("g_auto_scale")]
		public static bool GAutoScale
		{
			get { return _members.StaticFields.GetBooleanValue ("g_auto_scale.Z"); }
			set { _members.StaticFields.SetValue ("g_auto_scale.Z", value); }
		}

		[global::Android.Runtime.Register ("g_cache_enable")]
		public static bool GCacheEnable
		{
			get { return _members.StaticFields.GetBooleanValue ("g_cache_enable.Z"); }
			set { _members.StaticFields.SetValue ("g_cache_enable.Z", value); }
		}

		[global::Android.Runtime.Register ("g_case_sensitive")]
		public static bool GCaseSensitive
		{
			get { return _members.StaticFields.GetBooleanValue ("g_case_sensitive.Z"); }
			set { _members.StaticFields.SetValue ("g_case_sensitive.Z", value); }
		}

		[global::Android.Runtime.Register ("g_dark_mode")]
		public static bool GDarkMode
		{
			get { return _members.StaticFields.GetBooleanValue ("g_dark_mode.Z"); }
			set { _members.StaticFields.SetValue ("g_dark_mode.Z", value); }
		}

		[global::Android.Runtime.Register ("g_exec_js")]
		public static bool GExecJs
		{
			get { return _members.StaticFields.GetBooleanValue ("g_exec_js.Z"); }
			set { _members.StaticFields.SetValue ("g_exec_js.Z", value); }
		}

		[global::Android.Runtime.Register ("g_fake_sign")]
		public static bool GFakeSign
		{
			get { return _members.StaticFields.GetBooleanValue ("g_fake_sign.Z"); }
			set { _members.StaticFields.SetValue ("g_fake_sign.Z", value); }
		}

		/// <summary>
		/// This is a plain int field like the other color fields. The binding checks no value, so
		/// any int, including a negative one, is written as given.
		/// </summary>
		[global::Android.Runtime.Register ("g_find_primary_color")]
		public static int GFindPrimaryColor
		{
			get { return _members.StaticFields.GetInt32Value ("g_find_primary_color.I"); }
			set { _members.StaticFields.SetValue ("g_find_primary_color.I", value); }
		}

		[global::Android.Runtime.Register ("g_find_secondary_color")]
		public static int GFindSecondaryColor
		{
			get { return _members.StaticFields.GetInt32Value ("g_find_secondary_color.I"); }
			set { _members.StaticFields.SetValue ("g_find_secondary_color.I", value); }
		}

		[global::Android.Runtime.Register ("g_hand_signature")]
		public static bool GHandSignature
		{
			get { return _members.StaticFields.GetBooleanValue ("g_hand_signature.Z"); }
			set { _members.StaticFields.SetValue ("g_hand_signature.Z", value); }
		}

		[global::Android.Runtime.Register ("g_highlight_annotation")]
		public static bool GHighlightAnnotation
		{
			get { return _members.StaticFields.GetBooleanValue ("g_highlight_annotation.Z"); }
			set { _members.StaticFields.SetValue ("g_highlight_annotation.Z", value); }
		}

		[global::Android.Runtime.Register ("g_ink_color")]
		public static int GInkColor
		{
			get { return _members.StaticFields.GetInt32Value ("g_ink_color.I"); }
			set { _members.StaticFields.SetValue ("g_ink_color.I", value); }
		}

		/// <summary>
		/// Width and zoom fields are floats with no range check here. Values such as 0, a negative
		/// number or NaN reach the Java field exactly as written.
		/// </summary>
		[global::Android.Runtime.Register ("g_ink_width")]
		public static float GInkWidth
		{
			get { return _members.StaticFields.GetSingleValue ("g_ink_width.F"); }
			set { _members.StaticFields.SetValue ("g_ink_width.F", value); }
		}

		[global::Android.Runtime.Register ("g_layout_rtol")]
		public static bool GLayoutRtol
		{
			get { return _members.StaticFields.GetBooleanValue ("g_layout_rtol.Z"); }
			set { _members.StaticFields.SetValue ("g_layout_rtol.Z", value); }
		}

		[global::Android.Runtime.Register ("g_layout_zoom_clip")]
		public static float GLayoutZoomClip
		{
			get { return _members.StaticFields.GetSingleValue ("g_layout_zoom_clip.F"); }
			set { _members.StaticFields.SetValue ("g_layout_zoom_clip.F", value); }
		}

		[global::Android.Runtime.Register ("g_layout_zoom_level")]
		public static float GLayoutZoomLevel
		{
			get { return _members.StaticFields.GetSingleValue ("g_layout_zoom_level.F"); }
			set { _members.StaticFields.SetValue ("g_layout_zoom_level.F", value); }
		}

		[global::Android.Runtime.Register ("g_line_annot_color")]
		public static int GLineAnnotColor
		{
			get { return _members.StaticFields.GetInt32Value ("g_line_annot_color.I"); }
			set { _members.StaticFields.SetValue ("g_line_annot_color.I", value); }
		}

		[global::Android.Runtime.Register ("g_line_annot_fill_color")]
		public static int GLineAnnotFillColor
		{
			get { return _members.StaticFields.GetInt32Value ("g_line_annot_fill_color.I"); }
			set { _members.StaticFields.SetValue ("g_line_annot_fill_color.I", value); }
		}

		[global::Android.Runtime.Register ("g_line_annot_style1")]
		public static int GLineAnnotStyle1
		{
			get { return _members.StaticFields.GetInt32Value ("g_line_annot_style1.I"); }
			set { _members.StaticFields.SetValue ("g_line_annot_style1.I", value); }
		}

		[global::Android.Runtime.Register ("g_line_annot_style2")]
		public static int GLineAnnotStyle2
		{
			get { return _members.StaticFields.GetInt32Value ("g_line_annot_style2.I"); }
			set { _members.StaticFields.SetValue ("g_line_annot_style2.I", value); }
		}

		[global::Android.Runtime.Register ("g_line_annot_width")]
		public static float GLineAnnotWidth
		{
			get { return _members.StaticFields.GetSingleValue ("g_line_annot_width.F"); }
			set { _members.StaticFields.SetValue ("g_line_annot_width.F", value); }
		}

		[global::Android.Runtime.Register ("g_match_whole_word")]
		public static bool GMatchWholeWord
		{
			get { return _members.StaticFields.GetBooleanValue ("g_match_whole_word.Z"); }
			set { _members.StaticFields.SetValue ("g_match_whole_word.Z", value); }
		}

		/// <summary>
		/// GNavigationMode, GViewMode, GRenderQuality and ThumbGridViewMode are plain ints. This
		/// class checks no range, so any int reaches the Java field as written, and any meaning of
		/// the numbers is decided on the Java side.
		/// </summary>
		[global::Android.Runtime.Register ("g_navigation_mode")]
		public static int GNavigationMode
		{
			get { return _members.StaticFields.GetInt32Value ("g_navigation_mode.I"); }
			set { _members.StaticFields.SetValue ("g_navigation_mode.I", value); }
		}

		[global::Android.Runtime.Register ("g_oval_annot_color")]
		public static int GOvalAnnotColor
		{
			get { return _members.StaticFields.GetInt32Value ("g_oval_annot_color.I"); }
			set { _members.StaticFields.SetValue ("g_oval_annot_color.I", value); }
		}

		[global::Android.Runtime.Register ("g_oval_annot_fill_color")]
		public static int GOvalAnnotFillColor
		{
			get { return _members.StaticFields.GetInt32Value ("g_oval_annot_fill_color.I"); }
			set { _members.StaticFields.SetValue ("g_oval_annot_fill_color.I", value); }
		}

		[global::Android.Runtime.Register ("g_oval_annot_width")]
		public static float GOvalAnnotWidth
		{
			get { return _members.StaticFields.GetSingleValue ("g_oval_annot_width.F"); }
			set { _members.StaticFields.SetValue ("g_oval_annot_width.F", value); }
		}

		[global::Android.Runtime.Register ("g_readerview_bg_color")]
		public static int GReaderviewBgColor
		{
			get { return _members.StaticFields.GetInt32Value ("g_readerview_bg_color.I"); }
			set { _members.StaticFields.SetValue ("g_readerview_bg_color.I", value); }
		}

		[global::Android.Runtime.Register ("g_rect_annot_color")]
		public static int GRectAnnotColor
		{
			get { return _members.StaticFields.GetInt32Value ("g_rect_annot_color.I"); }
			set { _members.StaticFields.SetValue ("g_rect_annot_color.I", value); }
		}

		[global::Android.Runtime.Register ("g_rect_annot_fill_color")]
		public static int GRectAnnotFillColor
		{
			get { return _members.StaticFields.GetInt32Value ("g_rect_annot_fill_color.I"); }
			set { _members.StaticFields.SetValue ("g_rect_annot_fill_color.I", value); }
		}

		[global::Android.Runtime.Register ("g_rect_annot_width")]
		public static float GRectAnnotWidth
		{
			get { return _members.StaticFields.GetSingleValue ("g_rect_annot_width.F"); }
			set { _members.StaticFields.SetValue ("g_rect_annot_width.F", value); }
		}

		[global::Android.Runtime.Register ("g_render_quality")]
		public static int GRenderQuality
		{
			get { return _members.StaticFields.GetInt32Value ("g_render_quality.I"); }
			set { _members.StaticFields.SetValue ("g_render_quality.I", value); }
		}

		[global::Android.Runtime.Register ("g_save_thumb_in_cache")]
		public static bool GSaveThumbInCache
		{
			get { return _members.StaticFields.GetBooleanValue ("g_save_thumb_in_cache.Z"); }
			set { _members.StaticFields.SetValue ("g_save_thumb_in_cache.Z", value); }
		}

		[global::Android.Runtime.Register ("g_sel_color")]
		public static int GSelColor
		{
			get { return _members.StaticFields.GetInt32Value ("g_sel_color.I"); }
			set { _members.StaticFields.SetValue ("g_sel_color.I", value); }
		}

		[global::Android.Runtime.Register ("g_sel_rtol")]
		public static bool GSelRtol
		{
			get { return _members.StaticFields.GetBooleanValue ("g_sel_rtol.Z"); }
			set { _members.StaticFields.SetValue ("g_sel_rtol.Z", value); }
		}

		[global::Android.Runtime.Register ("g_thumbview_bg_color")]
		public static int GThumbviewBgColor
		{
			get { return _members.StaticFields.GetInt32Value ("g_thumbview_bg_color.I"); }
			set { _members.StaticFields.SetValue ("g_thumbview_bg_color.I", value); }
		}

		[global::Android.Runtime.Register ("g_thumbview_height")]
		public static int GThumbviewHeight
		{
			get { return _members.StaticFields.GetInt32Value ("g_thumbview_height.I"); }
			set { _members.StaticFields.SetValue ("g_thumbview_height.I", value); }
		}

		[global::Android.Runtime.Register ("g_use_sel_icons")]
		public static bool GUseSelIcons
		{
			get { return _members.StaticFields.GetBooleanValue ("g_use_sel_icons.Z"); }
			set { _members.StaticFields.SetValue ("g_use_sel_icons.Z", value); }
		}

		[global::Android.Runtime.Register ("g_view_mode")]
		public static int GViewMode
		{
			get { return _members.StaticFields.GetInt32Value ("g_view_mode.I"); }
			set { _members.StaticFields.SetValue ("g_view_mode.I", value); }
		}

		[global::Android.Runtime.Register ("g_view_zoom_level")]
		public static float GViewZoomLevel
		{
			get { return _members.StaticFields.GetSingleValue ("g_view_zoom_level.F"); }
			set { _members.StaticFields.SetValue ("g_view_zoom_level.F", value); }
		}

		[global::Android.Runtime.Register ("g_zoom_step")]
		public static float GZoomStep
		{
			get { return _members.StaticFields.GetSingleValue ("g_zoom_step.F"); }
			set { _members.StaticFields.SetValue ("g_zoom_step.F", value); }
		}

		/// <summary>
		/// MCompany, MEmail, MKey and TmpPath follow the same string pattern as GAnnotDefAuthor.
		/// Each read allocates a new managed string, and each write allocates and then frees one
		/// Java local reference.
		/// </summary>
		[global::Android.Runtime.Register ("mCompany")]
		public static string MCompany
		{
			get {
				return JNIEnv.GetString (_members.StaticFields.GetObjectValue ("mCompany.Ljava/lang/String;").Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				IntPtr jnivalue = JNIEnv.NewString (value);
				try {
					_members.StaticFields.SetValue ("mCompany.Ljava/lang/String;", new JniObjectReference (jnivalue));
				} finally {
					JNIEnv.DeleteLocalRef (jnivalue);
				}
			}
		}

		[global::Android.Runtime.Register ("mEmail")]
		public static string MEmail
		{
			get {
				return JNIEnv.GetString (_members.StaticFields.GetObjectValue ("mEmail.Ljava/lang/String;").Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				IntPtr jnivalue = JNIEnv.NewString (value);
				try {
					_members.StaticFields.SetValue ("mEmail.Ljava/lang/String;", new JniObjectReference (jnivalue));
				} finally {
					JNIEnv.DeleteLocalRef (jnivalue);
				}
			}
		}

		[global::Android.Runtime.Register ("mKey")]
		public static string MKey
		{
			get {
				return JNIEnv.GetString (_members.StaticFields.GetObjectValue ("mKey.Ljava/lang/String;").Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				IntPtr jnivalue = JNIEnv.NewString (value);
				try {
					_members.StaticFields.SetValue ("mKey.Ljava/lang/String;", new JniObjectReference (jnivalue));
				} finally {
					JNIEnv.DeleteLocalRef (jnivalue);
				}
			}
		}

		/// <summary>
		/// MLicenseType is a plain int field. The longer Init overload below takes its own
		/// license_type argument, and no code in this class copies one into the other.
		/// </summary>
		[global::Android.Runtime.Register ("mLicenseType")]
		public static int MLicenseType
		{
			get { return _members.StaticFields.GetInt32Value ("mLicenseType.I"); }
			set { _members.StaticFields.SetValue ("mLicenseType.I", value); }
		}

		/// <summary>
		/// The thumbGrid fields use camelCase Java names, unlike the g_ fields. The key must repeat
		/// the Java spelling exactly, including case, because JNI lookups are case-sensitive.
		/// </summary>
		[global::Android.Runtime.Register ("thumbGridBgColor")]
		public static int ThumbGridBgColor
		{
			get { return _members.StaticFields.GetInt32Value ("thumbGridBgColor.I"); }
			set { _members.StaticFields.SetValue ("thumbGridBgColor.I", value); }
		}

		[global::Android.Runtime.Register ("thumbGridElementGap")]
		public static int ThumbGridElementGap
		{
			get { return _members.StaticFields.GetInt32Value ("thumbGridElementGap.I"); }
			set { _members.StaticFields.SetValue ("thumbGridElementGap.I", value); }
		}

		[global::Android.Runtime.Register ("thumbGridElementHeight")]
		public static int ThumbGridElementHeight
		{
			get { return _members.StaticFields.GetInt32Value ("thumbGridElementHeight.I"); }
			set { _members.StaticFields.SetValue ("thumbGridElementHeight.I", value); }
		}

		[global::Android.Runtime.Register ("thumbGridViewMode")]
		public static int ThumbGridViewMode
		{
			get { return _members.StaticFields.GetInt32Value ("thumbGridViewMode.I"); }
			set { _members.StaticFields.SetValue ("thumbGridViewMode.I", value); }
		}

		[global::Android.Runtime.Register ("tmp_path")]
		public static string TmpPath
		{
			get {
				return JNIEnv.GetString (_members.StaticFields.GetObjectValue ("tmp_path.Ljava/lang/String;").Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				IntPtr jnivalue = JNIEnv.NewString (value);
				try {
					_members.StaticFields.SetValue ("tmp_path.Ljava/lang/String;", new JniObjectReference (jnivalue));
				} finally {
					JNIEnv.DeleteLocalRef (jnivalue);
				}
			}
		}

		[global::Android.Runtime.Register ("toolbar_bg_color")]
		public static int ToolbarBgColor
		{
			get { return _members.StaticFields.GetInt32Value ("toolbar_bg_color.I"); }
			set { _members.StaticFields.SetValue ("toolbar_bg_color.I", value); }
		}

		[global::Android.Runtime.Register ("toolbar_icon_color")]
		public static int ToolbarIconColor
		{
			get { return _members.StaticFields.GetInt32Value ("toolbar_icon_color.I"); }
			set { _members.StaticFields.SetValue ("toolbar_icon_color.I", value); }
		}

		/// <summary>
		/// This returns the raw JNI handle of the Java class that _members resolved. It is
		/// internal, so only code in this assembly can pass it to its own JNI calls.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// The runtime uses this constructor to wrap a Java object that already exists. The
		/// transfer argument says whether the new wrapper takes ownership of javaReference.
		/// </summary>
		protected Global (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe Global () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is already set when the object is being created from the Java side. In that
			// case the Java constructor must not run a second time, so the method returns here.
			if (Handle != IntPtr.Zero)
				return;

			// Passing GetType() instead of typeof(Global) lets a managed subclass be matched with
			// its own Java peer type when the instance is allocated.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// This takes over the local reference returned by StartCreateInstance, so this object
			// now owns the new Java instance.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the Java no-argument constructor on the object allocated above. Allocation,
			// SetHandle and this call must stay in that order.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		public static unsafe int ActiveType {
			[global::Android.Runtime.Register ("getActiveType", "()I", "")]
			get {
				// Calls getActiveType on every read and caches nothing, so two reads can differ if
				// Java state changes between them.
				return _members.StaticMethods.InvokeInt32Method ("getActiveType.()I", null);
			}
		}

		[global::Android.Runtime.Register ("DrawScroll", "(Landroid/graphics/Bitmap;Lcom/lormevik/pdf/DIB;Lcom/lormevik/pdf/DIB;IIII)V", "")]
		public static unsafe void DrawScroll (global::Android.Graphics.Bitmap bmp, global::Com.Lormevik.Pdf.DIB dib1, global::Com.Lormevik.Pdf.DIB dib2, int x, int y, int style, int back_side_clr)
		{
			// The id joins the method name with its JNI signature. The seven types in the
			// signature (a Bitmap, two DIB objects and four ints) must match the seven slots
			// filled below, in the same order.
			const string __id = "DrawScroll.(Landroid/graphics/Bitmap;Lcom/lormevik/pdf/DIB;Lcom/lormevik/pdf/DIB;IIII)V";
			try {
				// stackalloc puts the argument buffer on the stack, which is why the method is
				// marked unsafe. The buffer is freed when the method returns, so Java must not
				// keep it.
				var __a = stackalloc JniArgumentValue [7];
				// A null managed object is passed as a zero handle, which Java receives as null.
				// Whether null is accepted is decided by the Java method.
				__a [0] = new JniArgumentValue (bmp == null ? IntPtr.Zero : ((global::Java.Lang.Object) bmp).Handle);
				__a [1] = new JniArgumentValue (dib1 == null ? IntPtr.Zero : dib1.Handle);
				__a [2] = new JniArgumentValue (dib2 == null ? IntPtr.Zero : dib2.Handle);
				__a [3] = new JniArgumentValue (x);
				__a [4] = new JniArgumentValue (y);
				__a [5] = new JniArgumentValue (style);
				__a [6] = new JniArgumentValue (back_side_clr);
				_members.StaticMethods.InvokeVoidMethod (__id, __a);
			} finally {
				// KeepAlive holds the managed peers until the Java call has ended. Without it, the
				// garbage collector could finalize them and free their handles while Java is still
				// using them.
				global::System.GC.KeepAlive (bmp);
				global::System.GC.KeepAlive (dib1);
				global::System.GC.KeepAlive (dib2);
			}
		}

		[global::Android.Runtime.Register ("Init", "(Landroid/content/Context;)Z", "")]
		public static unsafe bool Init (global::Android.Content.Context ctx)
		{
			const string __id = "Init.(Landroid/content/Context;)Z";
			try {
				var __a = stackalloc JniArgumentValue [1];
				// The cast reaches the Handle of the Java peer behind the Context.
				__a [0] = new JniArgumentValue (ctx == null ? IntPtr.Zero : ((global::Java.Lang.Object) ctx).Handle);
				// The Java boolean is returned as is. A false result is not turned into an
				// exception here.
				return _members.StaticMethods.InvokeBooleanMethod (__id, __a);
			} finally {
				global::System.GC.KeepAlive (ctx);
			}
		}

		[global::Android.Runtime.Register ("Init", "(Landroid/content/ContextWrapper;ILjava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z", "")]
		public static unsafe bool Init (global::Android.Content.ContextWrapper act, int license_type, string company_name, string mail, string serial)
		{
			const string __id = "Init.(Landroid/content/ContextWrapper;ILjava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z";
			// Each string becomes a Java local reference that this method owns until the finally
			// block deletes it.
			IntPtr native_company_name = JNIEnv.NewString (company_name);
			IntPtr native_mail = JNIEnv.NewString (mail);
			IntPtr native_serial = JNIEnv.NewString (serial);
			try {
				var __a = stackalloc JniArgumentValue [5];
				// The ContextWrapper goes across as a handle. The license_type int and the three
				// string references follow in the slot order that the signature gives.
				__a [0] = new JniArgumentValue (act == null ? IntPtr.Zero : ((global::Java.Lang.Object) act).Handle);
				__a [1] = new JniArgumentValue (license_type);
				__a [2] = new JniArgumentValue (native_company_name);
				__a [3] = new JniArgumentValue (native_mail);
				__a [4] = new JniArgumentValue (native_serial);
				return _members.StaticMethods.InvokeBooleanMethod (__id, __a);
			} finally {
				// All three references are deleted whether the call returns or throws. This keeps
				// the local reference table from growing when Init is called repeatedly.
				JNIEnv.DeleteLocalRef (native_company_name);
				JNIEnv.DeleteLocalRef (native_mail);
				JNIEnv.DeleteLocalRef (native_serial);
				global::System.GC.KeepAlive (act);
			}
		}

		[global::Android.Runtime.Register ("RemoveTmp", "()V", "")]
		public static unsafe void RemoveTmp ()
		{
			const string __id = "RemoveTmp.()V";
			// With no arguments, a null buffer is passed in place of an argument array.
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		[global::Android.Runtime.Register ("ToDIBPoint", "(Lcom/lormevik/pdf/Matrix;[F[F)V", "")]
		public static unsafe void ToDIBPoint (global::Com.Lormevik.Pdf.Matrix mat, float[] ppoint, float[] dpoint)
		{
			// In this overload the Matrix handle is passed to Java, and the Java method does the
			// conversion with it.
			const string __id = "ToDIBPoint.(Lcom/lormevik/pdf/Matrix;[F[F)V";
			// NewArray copies the managed floats into a new Java float array. Java then works on
			// that copy, not on ppoint itself.
			IntPtr native_ppoint = JNIEnv.NewArray (ppoint);
			IntPtr native_dpoint = JNIEnv.NewArray (dpoint);
			try {
				var __a = stackalloc JniArgumentValue [3];
				__a [0] = new JniArgumentValue (mat == null ? IntPtr.Zero : mat.Handle);
				__a [1] = new JniArgumentValue (native_ppoint);
				__a [2] = new JniArgumentValue (native_dpoint);
				_members.StaticMethods.InvokeVoidMethod (__id, __a);
			} finally {
				// Runs even if the call threw, copying the Java array back into the managed one.
				// With ppoint {10, 20} and a two-element dpoint, whatever two floats Java stored
				// in its copies overwrite both caller arrays, so writes to either array reach the
				// caller.
				if (ppoint != null) {
					JNIEnv.CopyArray (native_ppoint, ppoint);
					// The Java copy is freed only after its contents have been read back.
					JNIEnv.DeleteLocalRef (native_ppoint);
				}
				// A null managed array gets no copy-back and no delete.
				if (dpoint != null) {
					JNIEnv.CopyArray (native_dpoint, dpoint);
					JNIEnv.DeleteLocalRef (native_dpoint);
				}
				// The Matrix stays alive until the copy-backs have finished, so its handle stays
				// valid for the whole Java call.
				global::System.GC.KeepAlive (mat);
				global::System.GC.KeepAlive (ppoint);
				global::System.GC.KeepAlive (dpoint);
			}
		}

		[global::Android.Runtime.Register ("ToDIBPoint", "(FI[F[F)V", "")]
		public static unsafe void ToDIBPoint (float ratio, int dib_h, float[] ppoint, float[] dpoint)
		{
			// Instead of a Matrix, this overload passes a float ratio and an int dib_h. How they
			// combine into coordinates is decided by the Java method.
			const string __id = "ToDIBPoint.(FI[F[F)V";
			IntPtr native_ppoint = JNIEnv.NewArray (ppoint);
			IntPtr native_dpoint = JNIEnv.NewArray (dpoint);
			try {
				var __a = stackalloc JniArgumentValue [4];
				__a [0] = new JniArgumentValue (ratio);
				__a [1] = new JniArgumentValue (dib_h);
				__a [2] = new JniArgumentValue (native_ppoint);
				__a [3] = new JniArgumentValue (native_dpoint);
				_members.StaticMethods.InvokeVoidMethod (__id, __a);
			} finally {
				if (ppoint != null) {
					JNIEnv.CopyArray (native_ppoint, ppoint);
					JNIEnv.DeleteLocalRef (native_ppoint);
				}
				if (dpoint != null) {
					JNIEnv.CopyArray (native_dpoint, dpoint);
					JNIEnv.DeleteLocalRef (native_dpoint);
				}
				// There is no Matrix in this overload, so only the two arrays are kept alive.
				global::System.GC.KeepAlive (ppoint);
				global::System.GC.KeepAlive (dpoint);
			}
		}

		[global::Android.Runtime.Register ("ToDIBRect", "(Lcom/lormevik/pdf/Matrix;[F[F)V", "")]
		public static unsafe void ToDIBRect (global::Com.Lormevik.Pdf.Matrix mat, float[] prect, float[] drect)
		{
			// This works like ToDIBPoint but on rectangle arrays. The Java side sets how many
			// floats each array must hold, and the copy-back writes as many elements as the Java
			// array has.
			const string __id = "ToDIBRect.(Lcom/lormevik/pdf/Matrix;[F[F)V";
			IntPtr native_prect = JNIEnv.NewArray (prect);
			IntPtr native_drect = JNIEnv.NewArray (drect);
			try {
				var __a = stackalloc JniArgumentValue [3];
				__a [0] = new JniArgumentValue (mat == null ? IntPtr.Zero : mat.Handle);
				__a [1] = new JniArgumentValue (native_prect);
				__a [2] = new JniArgumentValue (native_drect);
				_members.StaticMethods.InvokeVoidMethod (__id, __a);
			} finally {
				if (prect != null) {
					JNIEnv.CopyArray (native_prect, prect);
					JNIEnv.DeleteLocalRef (native_prect);
				}
				if (drect != null) {
					JNIEnv.CopyArray (native_drect, drect);
					JNIEnv.DeleteLocalRef (native_drect);
				}
				global::System.GC.KeepAlive (mat);
				global::System.GC.KeepAlive (prect);
				global::System.GC.KeepAlive (drect);
			}
		}

		[global::Android.Runtime.Register ("ToDIBRect", "(FI[F[F)V", "")]
		public static unsafe void ToDIBRect (float ratio, int dib_h, float[] prect, float[] drect)
		{
			// This is the ratio and dib_h form of ToDIBRect. The copy-in, call and copy-back steps
			// are the same as in ToDIBPoint.
			const string __id = "ToDIBRect.(FI[F[F)V";
			IntPtr native_prect = JNIEnv.NewArray (prect);
			IntPtr native_drect = JNIEnv.NewArray (drect);
			try {
				var __a = stackalloc JniArgumentValue [4];
				__a [0] = new JniArgumentValue (ratio);
				__a [1] = new JniArgumentValue (dib_h);
				__a [2] = new JniArgumentValue (native_prect);
				__a [3] = new JniArgumentValue (native_drect);
				_members.StaticMethods.InvokeVoidMethod (__id, __a);
			} finally {
				if (prect != null) {
					JNIEnv.CopyArray (native_prect, prect);
					JNIEnv.DeleteLocalRef (native_prect);
				}
				if (drect != null) {
					JNIEnv.CopyArray (native_drect, drect);
					JNIEnv.DeleteLocalRef (native_drect);
				}
				global::System.GC.KeepAlive (prect);
				global::System.GC.KeepAlive (drect);
			}
		}

		[global::Android.Runtime.Register ("ToPDFPoint", "(Lcom/lormevik/pdf/Matrix;[F[F)V", "")]
		public static unsafe void ToPDFPoint (global::Com.Lormevik.Pdf.Matrix mat, float[] dpoint, float[] ppoint)
		{
			// Here dpoint comes before ppoint, the reverse of ToDIBPoint, following the order in
			// the JNI signature. Both parameters are float[], so swapping them at a call site
			// still compiles but swaps their roles.
			const string __id = "ToPDFPoint.(Lcom/lormevik/pdf/Matrix;[F[F)V";
			IntPtr native_dpoint = JNIEnv.NewArray (dpoint);
			IntPtr native_ppoint = JNIEnv.NewArray (ppoint);
			try {
				var __a = stackalloc JniArgumentValue [3];
				__a [0] = new JniArgumentValue (mat == null ? IntPtr.Zero : mat.Handle);
				__a [1] = new JniArgumentValue (native_dpoint);
				__a [2] = new JniArgumentValue (native_ppoint);
				_members.StaticMethods.InvokeVoidMethod (__id, __a);
			} finally {
				if (dpoint != null) {
					JNIEnv.CopyArray (native_dpoint, dpoint);
					JNIEnv.DeleteLocalRef (native_dpoint);
				}
				if (ppoint != null) {
					JNIEnv.CopyArray (native_ppoint, ppoint);
					JNIEnv.DeleteLocalRef (native_ppoint);
				}
				global::System.GC.KeepAlive (mat);
				global::System.GC.KeepAlive (dpoint);
				global::System.GC.KeepAlive (ppoint);
			}
		}

		[global::Android.Runtime.Register ("ToPDFPoint", "(FI[F[F)V", "")]
		public static unsafe void ToPDFPoint (float ratio, int dib_h, float[] dpoint, float[] ppoint)
		{
			// This is the ratio and dib_h form of ToPDFPoint, with the same dpoint-then-ppoint
			// order. Both arrays are still copied back after the call.
			const string __id = "ToPDFPoint.(FI[F[F)V";
			IntPtr native_dpoint = JNIEnv.NewArray (dpoint);
			IntPtr native_ppoint = JNIEnv.NewArray (ppoint);
			try {
				var __a = stackalloc JniArgumentValue [4];
				__a [0] = new JniArgumentValue (ratio);
				__a [1] = new JniArgumentValue (dib_h);
				__a [2] = new JniArgumentValue (native_dpoint);
				__a [3] = new JniArgumentValue (native_ppoint);
				_members.StaticMethods.InvokeVoidMethod (__id, __a);
			} finally {
				if (dpoint != null) {
					JNIEnv.CopyArray (native_dpoint, dpoint);
					JNIEnv.DeleteLocalRef (native_dpoint);
				}
				if (ppoint != null) {
					JNIEnv.CopyArray (native_ppoint, ppoint);
					JNIEnv.DeleteLocalRef (native_ppoint);
				}
				global::System.GC.KeepAlive (dpoint);
				global::System.GC.KeepAlive (ppoint);
			}
		}

		[global::Android.Runtime.Register ("ToPDFRect", "(Lcom/lormevik/pdf/Matrix;[F[F)V", "")]
		public static unsafe void ToPDFRect (global::Com.Lormevik.Pdf.Matrix mat, float[] drect, float[] prect)
		{
			// As in ToPDFPoint, drect comes before prect here. Both arrays are copied into Java
			// and back, so the caller's arrays reflect whatever the Java method wrote.
			const string __id = "ToPDFRect.(Lcom/lormevik/pdf/Matrix;[F[F)V";
			IntPtr native_drect = JNIEnv.NewArray (drect);
			IntPtr native_prect = JNIEnv.NewArray (prect);
			try {
				var __a = stackalloc JniArgumentValue [3];
				__a [0] = new JniArgumentValue (mat == null ? IntPtr.Zero : mat.Handle);
				__a [1] = new JniArgumentValue (native_drect);
				__a [2] = new JniArgumentValue (native_prect);
				_members.StaticMethods.InvokeVoidMethod (__id, __a);
			} finally {
				if (drect != null) {
					JNIEnv.CopyArray (native_drect, drect);
					JNIEnv.DeleteLocalRef (native_drect);
				}
				if (prect != null) {
					JNIEnv.CopyArray (native_prect, prect);
					JNIEnv.DeleteLocalRef (native_prect);
				}
				global::System.GC.KeepAlive (mat);
				global::System.GC.KeepAlive (drect);
				global::System.GC.KeepAlive (prect);
			}
		}

		[global::Android.Runtime.Register ("ToPDFRect", "(FI[F[F)V", "")]
		public static unsafe void ToPDFRect (float ratio, int dib_h, float[] drect, float[] prect)
		{
			// This is the ratio and dib_h form of ToPDFRect. A null array is passed to Java as
			// whatever NewArray returns for null, and it is skipped on copy-back.
			const string __id = "ToPDFRect.(FI[F[F)V";
			IntPtr native_drect = JNIEnv.NewArray (drect);
			IntPtr native_prect = JNIEnv.NewArray (prect);
			try {
				var __a = stackalloc JniArgumentValue [4];
				__a [0] = new JniArgumentValue (ratio);
				__a [1] = new JniArgumentValue (dib_h);
				__a [2] = new JniArgumentValue (native_drect);
				__a [3] = new JniArgumentValue (native_prect);
				_members.StaticMethods.InvokeVoidMethod (__id, __a);
			} finally {
				if (drect != null) {
					JNIEnv.CopyArray (native_drect, drect);
					JNIEnv.DeleteLocalRef (native_drect);
				}
				if (prect != null) {
					JNIEnv.CopyArray (native_prect, prect);
					JNIEnv.DeleteLocalRef (native_prect);
				}
				global::System.GC.KeepAlive (drect);
				global::System.GC.KeepAlive (prect);
			}
		}

		[global::Android.Runtime.Register ("default_config", "()V", "")]
		public static unsafe void Default_config ()
		{
			// This static call takes no arguments. Since the properties above cache nothing, any
			// fields it changes show up on the next property read.
			const string __id = "default_config.()V";
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		[global::Android.Runtime.Register ("drawAnnotIcon", "(IILandroid/graphics/Bitmap;)Z", "")]
		public static unsafe bool DrawAnnotIcon (int p0, int p1, global::Android.Graphics.Bitmap p2)
		{
			// p0 and p1 are passed to Java as plain ints. Only the Bitmap is an object, so it is
			// the only argument kept alive.
			const string __id = "drawAnnotIcon.(IILandroid/graphics/Bitmap;)Z";
			try {
				var __a = stackalloc JniArgumentValue [3];
				__a [0] = new JniArgumentValue (p0);
				__a [1] = new JniArgumentValue (p1);
				__a [2] = new JniArgumentValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
				return _members.StaticMethods.InvokeBooleanMethod (__id, __a);
			} finally {
				global::System.GC.KeepAlive (p2);
			}
		}

		[global::Android.Runtime.Register ("hideAnnots", "(Z)V", "")]
		public static unsafe void HideAnnots (bool p0)
		{
			// The bool is packed as a JNI boolean. No managed state changes here, and whatever
			// effect follows happens on the Java side.
			const string __id = "hideAnnots.(Z)V";
			var __a = stackalloc JniArgumentValue [1];
			__a [0] = new JniArgumentValue (p0);
			_members.StaticMethods.InvokeVoidMethod (__id, __a);
		}

		[global::Android.Runtime.Register ("setAnnotTransparency", "(I)V", "")]
		public static unsafe void SetAnnotTransparency (int p0)
		{
			// This is a Java method call, not a write to the GAnnotTransparency field. Which Java
			// state it changes is decided by the Java method.
			const string __id = "setAnnotTransparency.(I)V";
			var __a = stackalloc JniArgumentValue [1];
			__a [0] = new JniArgumentValue (p0);
			_members.StaticMethods.InvokeVoidMethod (__id, __a);
		}

		[global::Android.Runtime.Register ("sqrtf", "(F)F", "")]
		public static unsafe float Sqrtf (float p0)
		{
			// Each call makes a full JNI round trip for one float argument and one float result.
			const string __id = "sqrtf.(F)F";
			var __a = stackalloc JniArgumentValue [1];
			__a [0] = new JniArgumentValue (p0);
			return _members.StaticMethods.InvokeSingleMethod (__id, __a);
		}

		/// <summary>
		/// This is built once, when the type is first used, from the Java class name and
		/// typeof(Global). Every property and method above resolves its field or method ID through
		/// it by its name.signature key. The class name given here must match the one in the
		/// Register attribute on the class.
		/// </summary>
		static readonly JniPeerMembers _members =
			new XAPeerMembers ("com/lormevik/pdf/Global", typeof (Global));
	}
}
