// Stand-in for namespaces of Mono.Android and AndroidX that the app imports but whose types it does not
// use: one type each, so the imports resolve.
using Android.Runtime;

namespace Android.Nfc
{
    /// <summary>
    /// Each type here is empty, unlike the real classes, so any use of a member fails to compile.
    /// </summary>
    [Register("android/nfc/NfcAdapter", DoNotGenerateAcw = true)]
    public sealed class NfcAdapter : Java.Lang.Object
    {
    }
}

namespace Android.Bluetooth
{
    [Register("android/bluetooth/BluetoothAdapter", DoNotGenerateAcw = true)]
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
    }
}

namespace Android.Bluetooth.LE
{
    [Register("android/bluetooth/le/ScanResult", DoNotGenerateAcw = true)]
    public sealed class ScanResult : Java.Lang.Object
    {
    }
}

namespace Android.Telecom
{
    [Register("android/telecom/TelecomManager", DoNotGenerateAcw = true)]
    public sealed class TelecomManager : Java.Lang.Object
    {
    }
}

namespace Android.Hardware.Lights
{
    [Register("android/hardware/lights/Light", DoNotGenerateAcw = true)]
    public sealed class Light : Java.Lang.Object
    {
    }
}

namespace AndroidX.Activity
{
    [Register("androidx/activity/ComponentActivity", DoNotGenerateAcw = true)]
    public class ComponentActivity : Android.App.Activity
    {
    }
}

namespace AndroidX.AppCompat.Widget
{
    /// <summary>
    /// Derives from Java.Lang.Object here, not from Button as in AndroidX.
    /// </summary>
    [Register("androidx/appcompat/widget/AppCompatButton", DoNotGenerateAcw = true)]
    public class AppCompatButton : Java.Lang.Object
    {
    }
}

namespace AndroidX.Core.Content.Resources
{
    [Register("androidx/core/content/res/ResourcesCompat", DoNotGenerateAcw = true)]
    public sealed class ResourcesCompat : Java.Lang.Object
    {
    }
}

namespace Java.Util.Concurrent.Atomic
{
    [Register("java/util/concurrent/atomic/AtomicBoolean", DoNotGenerateAcw = true)]
    public sealed class AtomicBoolean : Java.Lang.Object
    {
    }
}
