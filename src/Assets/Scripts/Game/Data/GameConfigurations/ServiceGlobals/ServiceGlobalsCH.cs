using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Data.GameConfigurations.Globals.Sub;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals
{
    /// <summary>
    /// A config asset that turns each serialized data list into sub handlers in BuildSubHandlers. A
    /// null list makes Select throw.
    /// </summary>
    [CreateAssetMenu(fileName = "ServiceGlobalsCH", menuName = "Data/GameConfiguration/ServiceGlobalsCH")]
    public class ServiceGlobalsCH : ModelCH<ServiceGlobalsCHData>
    {
        public AppRatingSubCH m_AppRatingHandler;

        public List<ShareMessageSubCH> m_ShareMessageHandler;

        public List<GDPRSubCH> m_GDPRTypeHandler;

        public List<NotificationConfigSubCH> m_NotifHandler;
        public List<NotificationTimeRangesSubCH> m_NotifTimeRangeHandler;
        public List<NotificationLayoutSubCH> m_NotifLayoutHandler;

        public NPPopupSubCH m_NPPopupHandler;

        public List<PopupDisplayPrioritiesSubCH> m_PopupDisplayPrioritiesHandler;

        public List<TestDeviceIDSubCH> m_TestDeviceIDHandler;

        public override void BuildSubHandlers()
        {
            base.BuildSubHandlers();

            m_NPPopupHandler = new NPPopupSubCH(Data.m_NPPopup, Context, this).BuildData<NPPopupSubCH>();

            m_AppRatingHandler = new AppRatingSubCH(Data.m_AppRating, Context, this).BuildData<AppRatingSubCH>();

            // Share messages are wrapped without a BuildData call, unlike the other lists.
            m_ShareMessageHandler = Data.m_ShareMessages.Select(data => new ShareMessageSubCH(data, Context, this)).ToList<ShareMessageSubCH>();

            m_GDPRTypeHandler = Data.m_GDPRType
                    .Select(data => new GDPRSubCH(data, Context, this).BuildData<GDPRSubCH>())
                    .ToList<GDPRSubCH>();

            // Time ranges and layouts must be built before m_NotifHandler. Each
            // NotificationConfigSubCH.BuildData resolves its range and layout through
            // GetNotifTimeByID and GetNotifLayoutByID, which search these two lists.
            m_NotifTimeRangeHandler = Data.m_NotificationTimeRanges.Select(data => new NotificationTimeRangesSubCH(data, Context, this).BuildData<NotificationTimeRangesSubCH>())
                    .ToList<NotificationTimeRangesSubCH>();

            m_NotifLayoutHandler = Data.m_NotificationLayouts.Select(data => new NotificationLayoutSubCH(data, Context, this).BuildData<NotificationLayoutSubCH>())
                    .ToList<NotificationLayoutSubCH>();

            m_NotifHandler = Data.m_NotificationConfig
                    .Select(data => new NotificationConfigSubCH(data, Context, this).BuildData<NotificationConfigSubCH>())
                    .ToList<NotificationConfigSubCH>();

            m_PopupDisplayPrioritiesHandler = Data.m_PopupDisplayPriorities
                    .Select(data => new PopupDisplayPrioritiesSubCH(data, Context, this).BuildData<PopupDisplayPrioritiesSubCH>())
                    .ToList<PopupDisplayPrioritiesSubCH>();

            //Debug Data
            m_TestDeviceIDHandler = Data.m_TestDeviceID
                    .Select(data => new TestDeviceIDSubCH(data, Context, this).BuildData<TestDeviceIDSubCH>())
                    .ToList<TestDeviceIDSubCH>();
        }

        /// <summary>
        /// Picks one message weighted by each entry's Weight.
        /// </summary>
        public ShareMessageSubCH GetRandomShareMessage()
        {
            return m_ShareMessageHandler.Rand(ch => ch.Weight);
        }

        /// <summary>
        /// ID is a list index, not a field value. If it is out of range or the slot is null, a
        /// fresh handler on default data is returned instead of null. That fallback is never added
        /// to the list.
        /// </summary>
        public GDPRSubCH GetGDPRByID(int ID)
        {
            if (ID < 0 || ID >= m_GDPRTypeHandler.Count || m_GDPRTypeHandler[ID] == null)
                return new GDPRSubCH(new GDPRSubCHData(), Context, this);
            return m_GDPRTypeHandler[ID];
        }

        public string PingURL => Data.m_PingURL;

        /// <summary>
        /// True only when an entry has the same AdvertisingId and also has IsTestDevice set. A
        /// listed entry with the flag off counts as not a test device.
        /// </summary>
        public bool IsTestDevice(string advertisingID)
        {
            return null != m_TestDeviceIDHandler.Find(s => s.AdvertisingId == advertisingID && s.IsTestDevice);
        }

        /// <summary>
        /// Linear search; the first match wins, and the result is null when no row has this id.
        /// </summary>
        public NotificationTimeRangesSubCH GetNotifTimeByID(int id)
        {
            return m_NotifTimeRangeHandler.Find(ch => ch.TimeRangeID == id);
        }

        public NotificationLayoutSubCH GetNotifLayoutByID(int id)
        {
            return m_NotifLayoutHandler.Find(ch => ch.LocalNotifLayoutID == id);
        }
    }

    [Serializable]
    public class ServiceGlobalsCHData : GameConfigurationData
    {
        public AppRatingSubCHData m_AppRating;

        public NPPopupSubCHData m_NPPopup;

        public List<TestDeviceIDSubCHData> m_TestDeviceID;

        public List<ShareMessageSubCHData> m_ShareMessages;

        public List<GDPRSubCHData> m_GDPRType;

        public List<NotificationConfigSubCHData> m_NotificationConfig;
        public List<NotificationLayoutSubCHData> m_NotificationLayouts;
        public List<NotificationTimeRangesSubCHData> m_NotificationTimeRanges;

        public List<PopupDisplayPrioritiesSubCHData> m_PopupDisplayPriorities;

        /// <summary>
        /// Address pinged to know whether the device is online
        /// </summary>
        public string m_PingURL = "http://google.com";
    }
}
