/*
 * Shows every data item at once, creating one TControllerType per entry of m_DataList, each
 * loading its own view under m_View.T. m_ControllerList and m_DataList are kept index-aligned by
 * Add, Remove, ReplaceController and RemoveAll. Controllers come from the optional index-based
 * factory, or from the parameterless constructor when the factory is absent or returns null.
 * Opening completes once every sub controller is ready.
 */
namespace Assets.LorriTra.Addons.Scripts.ViewControllers.ListDisplayer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;
    using Assets.LorriTra.Core.Scripts.Router;
    using Assets.LorriTra.Core.Scripts.Router.Controller;
    using Assets.LorriTra.Core.Scripts.Router.Controller.Sub;
    using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
    using Assets.LorriTra.Core.Scripts.Utils.Errors;
    using UnityEngine;

    public class ListController<TDataType, TControllerType> : SubController<ListView>
           where TDataType : IModelData
           where TControllerType : SubController, ISubControllerListElement<TDataType>
    {
        /// <summary>
        /// Entry i is the controller for m_DataList[i]; ReplaceController depends on this
        /// alignment.
        /// </summary>
        public List<TControllerType> m_ControllerList = new List<TControllerType>();
        public List<TDataType>       m_DataList;

        protected Func<int, TControllerType> m_ConstructorMethod;

        protected string m_ViewLink;

        public ListController(List<TDataType> dataList, Func<int, TControllerType> method = null)
        {
            m_DataList          = dataList;
            m_ConstructorMethod = method;
        }

        private bool AllSubControllerReady
        {
            get
            {
                for (int i = 0; i < m_SubControllers.Count; i++)
                    if (m_SubControllers[i].IsReady == false)
                        return false;

                return true;
            }
        }
        
        private TControllerType GetNewController() { return Activator.CreateInstance<TControllerType>(); }

        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            if (m_DataList.Count > 0)
            {
                // The view model is read from a throwaway controller built for index 0, so an
                // empty list leaves ViewModel unset.
                m_ViewLink       =   (m_ConstructorMethod?.Invoke(0) ?? GetNewController()).ViewID;
                m_View.ViewModel = m_ViewLink;
            }

            for (int i = 0; i < m_DataList.Count; i++)
                AddController(m_DataList[i], i);

            yield return new WaitUntil(() => AllSubControllerReady);

            preLoadReport.CompleteProcess(ErrorTypes.OK);
        }

        public void ChangeData(List<TDataType> newData, bool instantRefresh = true)
        {
            RemoveAll();

            for (int i = 0; i < newData.Count; i++)
                Add(newData[i], i, instantRefresh);
        }

        /// <summary>
        /// Inserts into both lists at index, which must lie in 0..Count, or List.Insert throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void Add(TDataType data, int index, bool instantRefresh = true)
        {
            m_DataList.Insert(index, data);
            AddController(data, index);
        }

        private void AddController(TDataType associatedData, int index, Action<SubView, SubController> onControllerReady = null)
        {
            TControllerType newController = m_ConstructorMethod?.Invoke(index) ?? GetNewController();
            newController.Data = associatedData;
            LoadDataViewSubController<SubView>(newController, m_View.T, onViewControllerReady: onControllerReady);

            m_ControllerList.Insert(index, newController);
        }

        /// <summary>
        /// Removes the first data entry equal to the controller's Data, then destroys the
        /// controller.
        /// </summary>
        public void Remove(TControllerType controller)
        {
            m_ControllerList.Remove(controller);
            m_DataList.Remove(controller.Data);
            controller.Destroy();
        }

        /// <summary>
        /// Finds the controller by reference equality on Data and destroys it only when one is
        /// found.
        /// </summary>
        public void Remove(TDataType associatedData)
        {
            m_DataList.Remove(associatedData);

            TControllerType needed = m_ControllerList.Find(c => (object) c.Data == (object) associatedData);

            if ((NestController) needed)
            {
                m_ControllerList.Remove(needed);
                needed.Destroy();
            }
        }

        /// <summary>
        /// Rebuilds the controller at the same index with the same data and returns the new one. A
        /// controller that is not in the list gives index -1, and m_DataList[-1] throws.
        /// </summary>
        public TControllerType ReplaceController(TControllerType controller, Action<SubView, SubController> onNewControllerReady = null)
        {
            int index = m_ControllerList.IndexOf(controller);

            m_ControllerList.Remove(controller);
            controller.Destroy();

            AddController(m_DataList[index], index, onNewControllerReady);
            return m_ControllerList[index];
        }

        /// <summary>
        /// Walks backwards so removals do not shift the entries still to visit; the data list is
        /// cleared afterwards.
        /// </summary>
        public void RemoveAll()
        {
            for (int i = m_ControllerList.Count - 1; i >= 0; i--)
            {
                var toRemove = m_ControllerList[i];
                m_ControllerList.Remove(toRemove);
                toRemove.Destroy();
            }

            m_DataList.Clear();
        }

        public override void Destroy()
        {
            m_View.Clear();
            base.Destroy();
        }
    }
}
