/*
 * Wraps one serialized row pairing an advertising ID and a device ID with a test-device flag,
 * exposing all three read-only and unchanged from the data.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals
{
    public class TestDeviceIDSubCH : ModelSubCH<TestDeviceIDSubCHData, ServiceGlobalsCH>
    {
        public TestDeviceIDSubCH(TestDeviceIDSubCHData data, DataContext context, ServiceGlobalsCH mainHandler) 
            : base(data, context, mainHandler)
        {
        }

        public string AdvertisingId => Data.m_AdvertisingId;
        public string DeviceId => Data.m_DeviceId;
        /// <summary>
        /// Returned as stored; this class does no matching against the current device.
        /// </summary>
        public bool IsTestDevice => Data.m_IsTestDevice;
    }

    [Serializable]
    public class TestDeviceIDSubCHData
    {
        public string m_AdvertisingId;
        public string m_DeviceId;
        public bool m_IsTestDevice;
    }
}
