/*
 * Keeps the list of save handler assets and moves a whole save between them and a GameStateSave
 * snapshot, keyed by each handler's external key. AssignContext passes one context to every
 * handler, and Duplicate swaps each asset for a copy. InitializeNewGameSave, CreateSave and
 * ApplySave walk the list in order. Only handlers that implement IGameState generate or apply a
 * save, but CreateSave writes every handler in the list.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;
using Assets.LorriTra.Core.Scripts.Utils.Serialization;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.DataSystem.GameSave
{
    [CreateAssetMenu(fileName = "Game Save", menuName = "Data/Core/GameSaveManager")]
    public class GameSaveManager : ScriptableObject
    {
        internal GlobalDataManager.DataContext m_Context;
        public List<ModelHandlerSO> m_AvailableGameSaveHandlers = new List<ModelHandlerSO>();

        /// <summary>
        /// Returns the first handler in the list that is a T, or null when there is none.
        /// </summary>
        public T GetGSH<T>() where T : ModelHandlerSO
            => m_AvailableGameSaveHandlers.Find(so => so is T) as T;

        public void AssignContext(GlobalDataManager.DataContext context)
        {
            m_Context = context;
            for (int i = 0; i < m_AvailableGameSaveHandlers.Count; i++)
            {
                m_AvailableGameSaveHandlers[i].AssignContext(m_Context);
            }
        }

        public void Duplicate()
        {
            for (int i = 0; i < m_AvailableGameSaveHandlers.Count; i++)
            {
                // Instantiate copies only serialized fields, and Context is not one of them, so a
                // context assigned before this call does not reach the copies.
                m_AvailableGameSaveHandlers[i] = Instantiate(m_AvailableGameSaveHandlers[i]);
            }
        }

        public void InitializeNewGameSave(NewSaveOption newSaveOption)
        {
            foreach (ModelHandlerSO handler in m_AvailableGameSaveHandlers)
            {
                (handler as IGameState)?.GenerateNewSave(newSaveOption);
            }
        }

        public GameStateSave CreateSave()
        {
            GameStateSave save = new GameStateSave();
            foreach (ModelHandlerSO handler in m_AvailableGameSaveHandlers)
            {
                // The JSON is the handler's ToString, which serializes the data in use, local or
                // external, as SetDataFromJSON reads it back.
                save.m_Handlers.m_JsonList.Add(new KeyToJson { key = handler.ExternalDataKey, json = handler.ToString() });
            }
            return save;
        }

        public void ApplySave(GameStateSave save)
        {
            foreach (ModelHandlerSO handler in m_AvailableGameSaveHandlers)
            {
                (handler as IGameState)?.ApplySave(save.m_Handlers.GetJson(handler.ExternalDataKey));
            }
        }
    }

    /// <summary>A snapshot of every save handler's data, by external key.</summary>
    [Serializable]
    public class GameStateSave
    {
        public KeyToJsonList m_Handlers = new KeyToJsonList();
    }
}
