/*
 * Holds the game configuration manager and the save manager as assets and ties them together
 * through one shared DataContext that also carries the asset bank. InitializeContext builds that
 * context and hands it to both managers, while Duplicate swaps both managers for copies and asks
 * each to duplicate its own contents.
 */
using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.DataSystem
{
    [CreateAssetMenu(fileName = "GlobalDataManager", menuName = "Data/Core/GlobalDataManager")]
    public class GlobalDataManager : ScriptableObject
    {
        [field: SerializeField]
        public GameConfigurationManager Config { get; private set; }
        [field: SerializeField]
        public GameSaveManager GameSave { get; private set; }
        
        internal DataContext m_Context;

        public void InitializeContext(AssetManager assetBank)
        {
            // The context captures whichever Config instance is current at this call, so if
            // Duplicate runs afterwards, the new copies are not the ones referenced by this
            // context.
            m_Context = new DataContext(Config, assetBank);
            GameSave.AssignContext(m_Context);
            Config.AssignContext(m_Context);
        }
        public void Duplicate()
        {
            // Instantiate clones the referenced ScriptableObjects, so later changes land on the
            // copies and not on the project assets.
            Config = Instantiate(Config);
            GameSave = Instantiate(GameSave);
            Config.Duplicate();
            GameSave.Duplicate();
        }
        public class DataContext
        {
            public DataContext(GameConfigurationManager config, AssetManager assetBank)
            {
                Config = config;
                AssetBank = assetBank;
            }

            public GameConfigurationManager Config { get; }
            public AssetManager AssetBank { get; }
        }
    }
}
