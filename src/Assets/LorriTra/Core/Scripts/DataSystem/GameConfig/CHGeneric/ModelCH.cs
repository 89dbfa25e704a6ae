/*
 * Base types for configuration data: ListedCData adds a typed list to the version fields, and
 * ModelCH exposes the data's prefixed versionName as DataVersion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;

namespace Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric
{
    [Serializable]
    public abstract class ListedCData<TData> : ListedConfigurationData
    {
        public List<TData> m_ListData = new List<TData>();
    }
    
    [Serializable]
    public abstract class ListedConfigurationData : GameConfigurationData
    {
    }
    
    public abstract class ModelCH<TDataType> : ModelHandlerSO<TDataType>, ICHVersion where TDataType : GameConfigurationData
    {
        public string DataVersion => Data.versionName;
    }   
}
