/*
 * Wraps one notification layout record and passes each field through unchanged as a read-only
 * property. Text and image fields are string IDs. NotificationConfigSubCH reaches a layout through
 * its NotificationLayoutID.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals
{

    [Serializable]
    public class NotificationLayoutSubCHData
    {
        public int      m_LocalNotifLayoutID;
        public string   m_TextTopID;
        public string   m_TextBotID;
        /// <summary>
        /// The FTUE text IDs sit beside the regular top and bottom IDs, and nothing in this class
        /// chooses between the two sets.
        /// </summary>
        public string   m_TextTopIDFTUE;
        public string   m_TextBotIDFTUE;
        public string   m_RightImageID;
        public int      m_LayoutType;
        public string   m_AndroidImageID;
    }

    public class NotificationLayoutSubCH : ModelSubCH<NotificationLayoutSubCHData, ServiceGlobalsCH>
    {
        public int      LocalNotifLayoutID  => Data.m_LocalNotifLayoutID;
        public string   TextTopID           => Data.m_TextTopID;
        public string   TextBotID           => Data.m_TextBotID;
        public string   RightImageID        => Data.m_RightImageID;
        /// <summary>
        /// Kept as a raw int and not mapped to an enum here.
        /// </summary>
        public int      LayoutType          => Data.m_LayoutType;
        public string   AndroidImageID      => Data.m_AndroidImageID;
        public string   TextBotIDFTUE       => Data.m_TextBotIDFTUE;
        public string   TextTopIDFTUE       => Data.m_TextTopIDFTUE;

        public NotificationLayoutSubCH(NotificationLayoutSubCHData data, DataContext context, ServiceGlobalsCH mainHandler = null) : base(data, context, mainHandler)
        { }
    }
}
