/*
 * Holds one GDPR entry from the service globals configuration. GDPRSubCHData is the serialized
 * record, and GDPRSubCH wraps it with read-only properties that read straight from Data, with no
 * conversion or validation. Text, icon and link fields are string IDs rather than final content,
 * so the caller resolves them.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals
{

    [Serializable]
    public class GDPRSubCHData
    {
        public int     m_ID;
        public bool    m_IsActive;
        public string  m_IconID;
        public string  m_TitleID;
        public string  m_ContentID;
        public int     m_NbLinks;
        public string  m_URLID1;
        public string  m_LinkURLID1;
        public string  m_URLID2;
        public string  m_LinkURLID2;
        public string  m_AgreeID;
        public string  m_DisagreeID;
        public int     m_BehaviorAfterRefusal;
    }

    public class GDPRSubCH : ModelSubCH<GDPRSubCHData, ServiceGlobalsCH>
    {
        public int     ID                   => Data.m_ID;
        public bool    IsActive             => Data.m_IsActive;
        public string  IconID               => Data.m_IconID;
        public string  TitleID              => Data.m_TitleID;
        public string  ContentID            => Data.m_ContentID;
        /// <summary>
        /// The count is kept apart from the two fixed URL slots, and nothing here checks it against
        /// how many of those slots are filled.
        /// </summary>
        public int     NbLinks              => Data.m_NbLinks;
        public string  URLID1               => Data.m_URLID1;
        public string  LinkURLID1           => Data.m_LinkURLID1;
        public string  URLID2               => Data.m_URLID2;
        public string  LinkURLID2           => Data.m_LinkURLID2;
        public string  AgreeID              => Data.m_AgreeID;
        public string  DisagreeID           => Data.m_DisagreeID;
        /// <summary>
        /// Returned as the raw int from the record, whereas NPPopupSubCH casts its behaviour fields
        /// to an enum.
        /// </summary>
        public int     BehaviorAfterRefusal => Data.m_BehaviorAfterRefusal;

        public GDPRSubCH(GDPRSubCHData data, DataContext context, ServiceGlobalsCH mainHandler = null) : base(data, context, mainHandler)
        { }
    }

}
