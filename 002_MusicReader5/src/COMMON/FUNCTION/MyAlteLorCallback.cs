/*
 * Each instance is bound to one pedal type and mutates the two dictionaries given to its
 * constructor, so several callbacks can share them. A scan clears the detected map, a found device
 * is added once per MAC address, and the pedal saved for the type is connected automatically. A
 * connection moves the device from detected to connected and stops the search; a disconnection
 * drops it and restarts the search for the saved pedal. Button events reach FootPedal on the main
 * thread.
 */
using Java.Lang;
using System;
using System.Collections.Generic;
using Int32 = Java.Lang.Integer;

namespace COMMON.FUNCTION
{
    /// <summary>
    /// Receives AlteLor SDK events for one pedal type, keeps the shared detected and connected maps
    /// current, and forwards button presses to the foot-pedal handler.
    /// </summary>
    public class MyAlteLorCallback : Java.Lang.Object, Altelor.Com.Altelorpublicsdk.Interfaces.IAlteLorCallback
    {
        /// <summary>
        /// Devices seen during the current scan, with the type of the callback that saw them.
        /// </summary>
        private Dictionary<Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice, Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> detectedDevices;
        /// <summary>
        /// Connected devices with their type; DeviceDisconnected uses the type to pick which entry
        /// to drop.
        /// </summary>
        private Dictionary<Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice, Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> connectedDevices;

        private Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type type;

        public MyAlteLorCallback(Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type type, Dictionary<Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice, Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> detectedDevices, Dictionary<Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice, Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.Type> connectedDevices) : base()
        {
            this.detectedDevices = detectedDevices;
            this.connectedDevices = connectedDevices;
            this.type = type;
        }

        public void BatteryLevel(int p0)
        {
            
        }

        public void ChargeState(Altelor.Com.Altelorpublicsdk.Api.AlteLorAPI.ChargeState p0)
        {
           
        }

        public void DeviceConnected(Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice p0)
        {
            // Add throws if this device object is already a key. Detected entries are matched by
            // MAC address, and the loop breaks right after Remove because the dictionary can't be
            // enumerated after a change.
            connectedDevices.Add(p0, type);
            foreach (Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice d in detectedDevices.Keys)
            {
                if (p0.MacAddress.Equals(d.MacAddress))
                {
                    detectedDevices.Remove(d);
                    break;
                }
            }

            // Once the saved pedal for this type is connected, searching stops. Nothing is done
            // if no pedal is saved for this type, as with the ContainsKey checks used elsewhere.
            if (AlteLorDirect.devicesList.ContainsKey(type.Name()) && AlteLorDirect.devicesList[type.Name()].Equals(p0.MacAddress))
            {
                AlteLorDirect.stopSearchForPedal(type);
            }
        }

        public void DeviceDisconnected()
        {
            // No device is given here, so the first connected entry of this callback's type is
            // removed; returning right after Remove avoids enumerating a changed dictionary.
            foreach(Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice d in connectedDevices.Keys)
            {
                if(connectedDevices[d].Equals(type))
                {
                    connectedDevices.Remove(d);
                    if (AlteLorDirect.devicesList.ContainsKey(type.Name()) && AlteLorDirect.devicesList[type.Name()].Equals(d.MacAddress))
                    {
                        AlteLorDirect.startSearchForPedal(type);
                    }
                    return;
                }
            }
        }

        public void DeviceFound(Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice p0, bool p1)
        {
            // Only calls with p1 true are handled.
            if (p1)
            {
                // A device is added only when no detected entry has its MAC address, so finding it
                // again does not duplicate it.
                bool toBeAdded = true;
                foreach (Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice device in detectedDevices.Keys)
                {
                    if (device.MacAddress.Equals(p0.MacAddress))
                    {
                        toBeAdded = false;
                        break;
                    }
                }

                if (toBeAdded)
                {
                    detectedDevices.TryAdd(p0, type);
                }

                // If any detected device is already connected it is removed and the call ends,
                // which also skips the auto-connect below for this call.
                foreach (Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice device in connectedDevices.Keys)
                {
                    foreach (Altelor.Com.Altelorpublicsdk.Api.AlteLorDevice device1 in detectedDevices.Keys)
                    {
                        if (device.MacAddress.Equals(device1.MacAddress))
                        {
                            detectedDevices.Remove(device1);
                            return;
                        }
                    }
                }

                // Auto-connects only to a newly added device whose MAC address is the one saved
                // for this type.
                if (AlteLorDirect.devicesList.ContainsKey(type.Name()) && AlteLorDirect.devicesList[type.Name()].Equals(p0.MacAddress))
                    {
                    if (toBeAdded)
                    {
                        AlteLorDirect.getInstance().connectToAlteLor(p0.MacAddress, p0.Name);
                    
                    }
                    
                        }
            }
        }

        public void Scanning()
        {
            // Clears the whole shared detected map at the start of a scan.
            detectedDevices.Clear();
        }

        public void Error(int p0)
        {
           
        }

        public void Event(bool p0, bool p1, bool p2, bool p3, bool p4, bool p5)
        {
            // The first true flag wins and maps to pedal 1 to 6, e.g. p1 and p3 both true activate
            // only pedal 2; with no flag true nothing happens.
            MusicReader5.MainThreadScheduler.schedule(() => {
                if (p0)
                    FootPedal.activateFootPedal(1);
                else
                if (p1)
                    FootPedal.activateFootPedal(2);
                else
                if (p2)
                    FootPedal.activateFootPedal(3);
                else
                if (p3)
                    FootPedal.activateFootPedal(4);
                else
                if (p4)
                    FootPedal.activateFootPedal(5);
                else
                if (p5)
                    FootPedal.activateFootPedal(6);
            });
        }
    }
}
