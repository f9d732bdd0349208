/*
 * Declares an internal SupportedOSPlatformAttribute so code that names it compiles on targets that
 * lack it. ConditionalAttribute("NEVER") makes the compiler drop every application of it unless a
 * NEVER symbol is defined, so no metadata is emitted.
 */
namespace System.Runtime.Versioning
{
    /// <summary>
    /// Dummy attribute placeholder.
    /// </summary>
    [global::System.Diagnostics.ConditionalAttribute("NEVER")]
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Assembly | global::System.AttributeTargets.Module | global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
    internal sealed class SupportedOSPlatformAttribute : global::System.Attribute
    {
        /// <summary>
        /// platformName is accepted and discarded. The attribute stores no state.
        /// </summary>
        public SupportedOSPlatformAttribute(string platformName) {}
    }
}
