/*
 * Declares an internal SupportedOSPlatformAttribute in System.Runtime.Versioning that can be
 * applied within this assembly.
 */
namespace System.Runtime.Versioning {
    /// <summary>
    /// Because of Conditional("NEVER"), uses of this attribute are left out of compiled metadata
    /// unless a NEVER symbol is defined.
    /// </summary>
    [System.Diagnostics.ConditionalAttribute ("NEVER")]
    [System.AttributeUsage (
        System.AttributeTargets.Assembly |
        System.AttributeTargets.Class |
        System.AttributeTargets.Constructor |
        System.AttributeTargets.Enum |
        System.AttributeTargets.Event |
        System.AttributeTargets.Field |
        System.AttributeTargets.Interface |
        System.AttributeTargets.Method |
        System.AttributeTargets.Module |
        System.AttributeTargets.Property |
        System.AttributeTargets.Struct, AllowMultiple = true, Inherited = false)]
    internal sealed class SupportedOSPlatformAttribute : System.Attribute {
        /// <summary>
        /// platformName is discarded; nothing is stored.
        /// </summary>
        public SupportedOSPlatformAttribute(string platformName) {
        }
    }
}
