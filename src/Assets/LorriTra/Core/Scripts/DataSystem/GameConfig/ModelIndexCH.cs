/*
 * Configuration handler that selects one entry of its listed data by index.
 */
using UnityEngine;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
namespace Assets.LorriTra.Core.Scripts.DataSystem.GameConfig
{
    public class ModelIndexCH<TData, TLevelData> : ModelCH<TData> where TData : ListedCData<TLevelData>
    {
        private int m_SelectedIndex;
        
        public int SelectedIndex
        {
            get => m_SelectedIndex;
            set
            {
                // On an empty list, the index and the selected entry stay unchanged. Otherwise, 7
                // on a three-item list clamps to 2, and -1 clamps to 0.
                if (Data.m_ListData.Count == 0)
                {
                    Debug.Log("No config level registered");
                    return;
                }

                m_SelectedIndex = Mathf.Clamp(value, 0, Data.m_ListData.Count-1);
                SelectedLevelConfig = Data.m_ListData[m_SelectedIndex];
            }
        }
        protected TLevelData SelectedLevelConfig { get; private set; }
    }
}
