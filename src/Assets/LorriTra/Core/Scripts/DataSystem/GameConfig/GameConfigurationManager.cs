/*
 * Asset that lists the configuration handlers and routes lookups, context and local JSON to them.
 * OnEnable switches every non-null handler to local data, and AssignContext gives each handler the
 * same context. Duplicate swaps the list entries for runtime copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;

namespace Assets.LorriTra.Core.Scripts.DataSystem.GameConfig
{
    [CreateAssetMenu(fileName = "Game Configuration",menuName = "Data/Core/GameConfigurationManager")]
    public class GameConfigurationManager : ScriptableObject
    {
        internal GlobalDataManager.DataContext m_Context;
        [HideInInspector] public List<ModelHandlerSO> m_AvailableConfigHandlers = new List<ModelHandlerSO>();

        /// <summary>
        /// Returns the first handler that is T or derives from it; the Type overload below needs an
        /// exact type match.
        /// </summary>
        public T GetCH<T>() where T : ModelHandlerSO
            => m_AvailableConfigHandlers.Find(so => so is T) as T;

        public ModelHandlerSO GetCH(Type type)
            => m_AvailableConfigHandlers.Find(so => so.GetType() == type);

        private void OnEnable()
        {
            m_AvailableConfigHandlers.ForEach(so =>
            {
                if (so == null) 
                    return;
                
                so.UseLocal = true;
            });
        }

        public void AssignContext(GlobalDataManager.DataContext context)
        {
            m_Context = context;
            for (int i = 0; i < m_AvailableConfigHandlers.Count; i++)
            {
                m_AvailableConfigHandlers[i].AssignContext(m_Context);
            }
        }

        public ModelHandlerSO GetHandlerByExternalKey(string key)
        {
            return m_AvailableConfigHandlers.Find(x => x.ExternalDataKey == key);
        }

        /// <summary>
        /// Forces UseLocal on only while the JSON is applied, then restores the handler's own
        /// setting; an unknown key is only logged.
        /// </summary>
        public void SetLocalDataToConfig(string externalKey, string json)
        {
            var ch = GetHandlerByExternalKey(externalKey);
            if (ch)
            {
                bool useLocal = ch.UseLocal;
                ch.UseLocal = true;
                ch.SetDataFromJSON(json);
                ch.UseLocal = useLocal;
            }
            else
            {
                Debug.Log("no config asset match with " + externalKey);
            }
        }

        /// <summary>
        /// Replaces each entry with an Instantiate clone, so later changes touch the copies and not
        /// the project assets.
        /// </summary>
        public void Duplicate()
        {
            for (int i = 0; i < m_AvailableConfigHandlers.Count; i++)
            {
                m_AvailableConfigHandlers[i] = Instantiate(m_AvailableConfigHandlers[i]);
            }
        }
    }
}
