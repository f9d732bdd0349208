using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Lormevik.View
{
	/// <summary>
	/// Binds the Java interface ILayoutView.IVPage, which GLPage implements.
	/// </summary>
	[Register ("com/lormevik/view/ILayoutView$IVPage", "", "")]
	public partial interface ILayoutViewVPage : IJavaObject, IJavaPeerable {
	}
}
