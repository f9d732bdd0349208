using System;
using System.Collections.Generic;
using System.Linq;
using Altelor.Com.Altelorpublicsdk.Api;
using MusicReader_Common.COMMON.UTILS;
using MusicReader5;
using Newtonsoft.Json;

namespace COMMON.FUNCTION
{
    /// <summary>
    /// The Bluetooth foot-pedal manager over the pedal SDK: one AlteLorAPI per pedal type, the saved pedal of
    /// each type kept in Settings.
    /// </summary>
    public class AlteLorDirect
    {
        /// <summary>Settings key of the saved pedals, one "TYPE=MAC" entry per pedal type.</summary>
        public const string pedals_saved_string_array = "pedals_saved_string_array";

        /// <summary>Pedal type name -> MAC of the saved pedal of that type.</summary>
        public static Dictionary<string, string> devicesList = new Dictionary<string, string>();

        private static AlteLorDirect instance;
        private static readonly object sync = new object();

        private readonly Dictionary<AlteLorDevice, AlteLorAPI.Type> detected = new Dictionary<AlteLorDevice, AlteLorAPI.Type>();
        private readonly Dictionary<AlteLorDevice, AlteLorAPI.Type> connected = new Dictionary<AlteLorDevice, AlteLorAPI.Type>();
        private readonly Dictionary<string, AlteLorAPI> apis = new Dictionary<string, AlteLorAPI>();

        private AlteLorDirect()
        {
            foreach (AlteLorAPI.Type type in AlteLorAPI.Type.Values())
            {
                apis[type.Name()] = new AlteLorAPI(MRActivity.instance, type, new MyAlteLorCallback(type, detected, connected));
            }
        }

        public static AlteLorDirect getInstance()
        {
            lock (sync)
            {
                if (instance == null)
                {
                    instance = new AlteLorDirect();
                }
                return instance;
            }
        }

        /// <summary>Loads the saved pedals and searches for each, so they connect again by themselves.</summary>
        public static void init()
        {
            try
            {
                lock (sync)
                {
                    devicesList.Clear();
                    foreach (string entry in Settings.getStringArray(pedals_saved_string_array, new string[0]))
                    {
                        string[] parts = entry.Split('=', 2);
                        if (parts.Length == 2)
                        {
                            devicesList[parts[0]] = parts[1];
                        }
                    }
                    foreach (AlteLorAPI.Type type in AlteLorAPI.Type.Values())
                    {
                        if (devicesList.ContainsKey(type.Name()))
                        {
                            startSearchForPedal(type);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("AlteLorDirect.init:" + e.Message);
            }
        }

        public static void startSearchForPedal(AlteLorAPI.Type type)
        {
            lock (sync)
            {
                getInstance().apis[type.Name()].StartScan();
            }
        }

        public static void stopSearchForPedal(AlteLorAPI.Type type)
        {
            lock (sync)
            {
                getInstance().apis[type.Name()].StopScan();
            }
        }

        public void startScan()
        {
            lock (sync)
            {
                foreach (AlteLorAPI api in apis.Values)
                {
                    api.StartScan();
                }
            }
        }

        public void stopScan()
        {
            lock (sync)
            {
                foreach (AlteLorAPI api in apis.Values)
                {
                    api.StopScan();
                }
            }
        }

        /// <summary>[{"id":MAC,"name":..,"type":..}] of the pedals found and not connected.</summary>
        public string getDiscoveredAlteLors()
        {
            lock (sync)
            {
                return toJSON(detected);
            }
        }

        public string getConnectedAlteLors()
        {
            lock (sync)
            {
                return toJSON(connected);
            }
        }

        private static string toJSON(Dictionary<AlteLorDevice, AlteLorAPI.Type> devices)
        {
            return JsonConvert.SerializeObject(devices.Select(d => new { id = d.Key.MacAddress, name = d.Key.Name, type = d.Value.Name() }));
        }

        /// <summary>
        /// Saves the detected pedal as the one of its type before connecting, because the connect
        /// callback reads the saved MAC of its type. A pedal of the same type that was connected
        /// is dropped first.
        /// </summary>
        public void connectToAlteLor(string id, string name)
        {
            lock (sync)
            {
                AlteLorDevice device = detected.Keys.FirstOrDefault(d => d.MacAddress == id);
                if (device == null)
                {
                    DebugPrinter.printToConsole("AlteLor not detected:" + id + " " + name);
                    return;
                }
                AlteLorAPI.Type type = detected[device];
                devicesList[type.Name()] = id;
                save();
                AlteLorAPI api = apis[type.Name()];
                if (api.IsConnected)
                {
                    api.Disconnect();
                }
                api.ConnectToDevice(device);
            }
        }

        /// <summary>Forgets the pedal before disconnecting, so the callback does not search for it again.</summary>
        public void disconnectAlteLor(string id, string name)
        {
            lock (sync)
            {
                AlteLorDevice device = connected.Keys.FirstOrDefault(d => d.MacAddress == id);
                if (device == null)
                {
                    return;
                }
                AlteLorAPI.Type type = connected[device];
                if (devicesList.TryGetValue(type.Name(), out string saved) && saved == id)
                {
                    devicesList.Remove(type.Name());
                    save();
                }
                apis[type.Name()].Disconnect();
            }
        }

        private static void save()
        {
            Settings.setStringArray(pedals_saved_string_array, devicesList.Select(e => e.Key + "=" + e.Value).ToArray());
        }
    }
}
