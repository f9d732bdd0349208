// The Bluetooth foot-pedal manager over the pedal SDK: issue 11 fills it.
using System;
using System.Collections.Generic;
using Altelor.Com.Altelorpublicsdk.Api;

namespace COMMON.FUNCTION
{
    public class AlteLorDirect
    {
        public static Dictionary<string, string> devicesList = new Dictionary<string, string>();

        public static void init()
        {
            throw new NotImplementedException("issue 11: AlteLorDirect.init");
        }

        public static AlteLorDirect getInstance()
        {
            throw new NotImplementedException("issue 11: AlteLorDirect.getInstance");
        }

        public static void startSearchForPedal(AlteLorAPI.Type type)
        {
            throw new NotImplementedException("issue 11: AlteLorDirect.startSearchForPedal");
        }

        public static void stopSearchForPedal(AlteLorAPI.Type type)
        {
            throw new NotImplementedException("issue 11: AlteLorDirect.stopSearchForPedal");
        }

        public void startScan()
        {
            throw new NotImplementedException("issue 11: AlteLorDirect.startScan");
        }

        public void stopScan()
        {
            throw new NotImplementedException("issue 11: AlteLorDirect.stopScan");
        }

        public string getDiscoveredAlteLors()
        {
            throw new NotImplementedException("issue 11: AlteLorDirect.getDiscoveredAlteLors");
        }

        public string getConnectedAlteLors()
        {
            throw new NotImplementedException("issue 11: AlteLorDirect.getConnectedAlteLors");
        }

        public void connectToAlteLor(string id, string name)
        {
            throw new NotImplementedException("issue 11: AlteLorDirect.connectToAlteLor");
        }

        public void disconnectAlteLor(string id, string name)
        {
            throw new NotImplementedException("issue 11: AlteLorDirect.disconnectAlteLor");
        }
    }
}
