// Stand-in for the Java side of the pedal SDK (altelor/com/altelorpublicsdk/api): AlteLorAPI with its Type and ChargeState enums and AlteLorDevice, driving simulated Bluetooth pedals.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Java.Interop;

namespace JavaSdk.Altelor
{
    [JavaSideClass("altelor/com/altelorpublicsdk/api/AlteLorAPI")]
    public sealed class AlteLorAPI
    {
        const string DeviceSig = "Laltelor/com/altelorpublicsdk/api/AlteLorDevice;";
        const int ErrorConnection = 3, ErrorBatteryLevel = 7, ErrorChargingState = 8;
        // A simulated pedal runs on a full battery and is not on its charger.
        const int BatteryPercent = 100;
        // How long a scan takes to find the pedals around it.
        const int ScanDelayMs = 300;
        static readonly Dictionary<string, string> namePreferences = new Dictionary<string, string>();

        readonly Context context;
        readonly Type type;
        readonly object callback;
        volatile bool scanning;
        volatile AlteLorDevice connected;

        public AlteLorAPI(Context context, Type type, object callback)
        {
            this.context = context;
            this.type = type;
            this.callback = callback;
        }

        /// <summary>Calls the app's AlteLorCallback (a Java object or a managed implementation).</summary>
        internal void call(string name, string signature, params object[] args)
        {
            if (callback != null)
                JavaVM.Call(callback, name, signature, args);
        }

        public Context getContext() => context;

        public Type getType() => type;

        public bool isConnected() => connected != null;

        /// <summary>
        /// Reports that the scan started, then, as Android's Bluetooth scan does, each switched-on pedal of this API's
        /// type (see AlteLorSimulator) a moment later on the main thread, until stopScan.
        /// </summary>
        public void startScan()
        {
            scanning = true;
            call("scanning", "()V");
            System.Threading.Tasks.Task.Delay(ScanDelayMs).ContinueWith(_ => new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() =>
            {
                foreach (AlteLorDevice device in AlteLorSimulator.pedals(type))
                {
                    if (!scanning)
                        break;
                    call("deviceFound", "(" + DeviceSig + "Z)V", device, true);
                }
            }));
        }

        public void stopScan()
        {
            scanning = false;
        }

        public void connectToDevice(AlteLorDevice device)
        {
            if (device == null || !AlteLorSimulator.pedals(type).Contains(device))
            {
                call("error", "(I)V", ErrorConnection);
                return;
            }
            connected = device;
            AlteLorSimulator.setConnected(this, true);
            call("deviceConnected", "(" + DeviceSig + ")V", device);
        }

        public void disconnect()
        {
            if (connected == null)
                return;
            connected = null;
            AlteLorSimulator.setConnected(this, false);
            call("deviceDisconnected", "()V");
        }

        /// <summary>The name the user gave the device, else the name it advertises.</summary>
        public string getDeviceName(AlteLorDevice device)
        {
            if (device == null)
                return null;
            lock (namePreferences)
                return namePreferences.TryGetValue(device.getMacAddress(), out string name) ? name : device.getName();
        }

        public string getConnectedDeviceName() => getDeviceName(connected);

        public void setConnectedDeviceName(string name)
        {
            AlteLorDevice device = connected;
            if (device != null)
                lock (namePreferences)
                    namePreferences[device.getMacAddress()] = name;
        }

        public void clearConnectedDeviceName()
        {
            AlteLorDevice device = connected;
            if (device != null)
                lock (namePreferences)
                    namePreferences.Remove(device.getMacAddress());
        }

        public bool connectedDeviceHasNamePreference()
        {
            AlteLorDevice device = connected;
            lock (namePreferences)
                return device != null && namePreferences.ContainsKey(device.getMacAddress());
        }

        public void getBatteryLevel()
        {
            if (connected == null)
                call("error", "(I)V", ErrorBatteryLevel);
            else
                call("batteryLevel", "(I)V", BatteryPercent);
        }

        public void getChargingState()
        {
            if (connected == null)
                call("error", "(I)V", ErrorChargingState);
            else
                call("chargeState", "(Laltelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState;)V", ChargeState.NOT_CONNECTED);
        }

        // The simulated values never change, so a subscription reports the current one and nothing after it.
        public void subscribeBatteryLevel() => getBatteryLevel();

        public void subscribeChargeState() => getChargingState();

        public void unsubscribeBatteryLevel()
        {
        }

        public void unsubscribeChargeState()
        {
        }

        public bool supportsBatteryLevel() => true;

        public bool supportsChargeState() => true;

        public bool supportsDebounceTime() => false;

        [JavaSideClass("altelor/com/altelorpublicsdk/api/AlteLorAPI$Type")]
        public sealed class Type : JavaEnum<Type>
        {
            public static readonly Type BT200 = new Type("BT200"), BT200S_2 = new Type("BT200S_2"), BT200S_4 = new Type("BT200S_4"),
                BT200S_6 = new Type("BT200S_6"), DIGIT_3 = new Type("DIGIT_3"), PED = new Type("PED"), PED_PRO = new Type("PED_PRO");

            Type(string name) : base(name)
            {
            }
        }

        [JavaSideClass("altelor/com/altelorpublicsdk/api/AlteLorAPI$ChargeState")]
        public sealed class ChargeState : JavaEnum<ChargeState>
        {
            public static readonly ChargeState CONNECTED_CHARGING = new ChargeState("CONNECTED_CHARGING"),
                CONNECTED_FULLY_CHARGED = new ChargeState("CONNECTED_FULLY_CHARGED"), NOT_CONNECTED = new ChargeState("NOT_CONNECTED");

            ChargeState(string name) : base(name)
            {
            }
        }
    }

    [JavaSideClass("altelor/com/altelorpublicsdk/api/AlteLorDevice")]
    public sealed class AlteLorDevice
    {
        readonly string mac, name;

        internal AlteLorDevice(string mac, string name)
        {
            this.mac = mac;
            this.name = name;
        }

        public string getMacAddress() => mac;

        public string getName() => name;
    }

    /// <summary>
    /// The simulated pedals. The environment variable MUSICREADER_PEDALS lists the switched-on pedals
    /// as TYPE=MAC=name separated by ';' (e.g. "BT200=00:11:22:33:44:55=Pedal"); none when unset.
    /// </summary>
    public static class AlteLorSimulator
    {
        static readonly Dictionary<string, AlteLorDevice> devices = new Dictionary<string, AlteLorDevice>();
        static readonly HashSet<AlteLorAPI> connectedApis = new HashSet<AlteLorAPI>();

        /// <summary>The switched-on pedals of a type, one Java object per MAC address.</summary>
        internal static List<AlteLorDevice> pedals(AlteLorAPI.Type type)
        {
            var found = new List<AlteLorDevice>();
            string setting = Environment.GetEnvironmentVariable("MUSICREADER_PEDALS") ?? "";
            foreach (string entry in setting.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                string[] parts = entry.Split('=', 3, StringSplitOptions.TrimEntries);
                if (parts.Length < 2 || parts[0] != type.name())
                    continue;
                lock (devices)
                {
                    if (!devices.TryGetValue(parts[1], out AlteLorDevice device))
                        devices[parts[1]] = device = new AlteLorDevice(parts[1], parts.Length > 2 ? parts[2] : parts[0]);
                    found.Add(device);
                }
            }
            return found;
        }

        internal static void setConnected(AlteLorAPI api, bool connected)
        {
            lock (connectedApis)
            {
                if (connected)
                    connectedApis.Add(api);
                else
                    connectedApis.Remove(api);
            }
        }

        /// <summary>Presses button 1..6 on every connected pedal; returns how many pedals sent it.</summary>
        public static int press(int button)
        {
            if (button < 1 || button > 6)
                throw new ArgumentOutOfRangeException(nameof(button), "a pedal has buttons 1 to 6");
            AlteLorAPI[] apis;
            lock (connectedApis)
                apis = connectedApis.ToArray();
            object[] pressed = Enumerable.Range(1, 6).Select(b => (object)(b == button)).ToArray();
            foreach (AlteLorAPI api in apis)
                api.call("event", "(ZZZZZZ)V", pressed);
            return apis.Length;
        }
    }
}
