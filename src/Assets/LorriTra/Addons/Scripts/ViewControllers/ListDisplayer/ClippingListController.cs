/*
 * Binds a data list to a ClippedListView, creating one TControllerType per live slot rather than
 * per data item. PreOpenProcess takes the view model from a throwaway controller's ViewID, sets
 * the element count and subscribes to the view's clip events. Each new slot gets a controller for
 * m_DataList[pos] stored under the slot key, and a clipped slot destroys its controller. Opening
 * completes once the view reports FullyGenerated and every sub controller is ready.
 */
namespace Assets.LorriTra.Addons.Scripts.ViewControllers.ListDisplayer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;
    using Assets.LorriTra.Core.Scripts.Router;
    using Assets.LorriTra.Core.Scripts.Router.Controller.Sub;
    using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
    using Assets.LorriTra.Core.Scripts.Utils.Errors;
    using UnityEngine;

    public class ClippedListController<TDataType, TControllerType> : SubController<ClippedListView>
        where TDataType : IModelData where TControllerType : SubController, ISubControllerListElement<TDataType>
    {
        public List<TDataType> m_DataList;
        protected string       m_ViewID;
        /// <summary>
        /// Slot key to controller. Add throws on a duplicate key, and Remove's indexer throws for a
        /// key that is not present.
        /// </summary>
        protected Dictionary<string, TControllerType>  m_KeyToController = new Dictionary<string, TControllerType>();

        public ClippedListController(List<TDataType> dataList)
        {
            m_DataList = dataList;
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

        private TControllerType GetNewController()
        {
            return Activator.CreateInstance<TControllerType>();
        }

        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            // This controller is created only to read its ViewID and is not kept.
            m_ViewID        = GetNewController().ViewID;
            m_View.ViewModel = m_ViewID;

            m_View.SetDisplayAs(m_DataList.Count);

            m_View.OnClipElementBlank += Add;
            m_View.OnClipElementView  += AddWithView;

            m_View.OnUnClipElement += Remove;

            yield return new WaitUntil(() => m_View.FullyGenerated && AllSubControllerReady);
            preLoadReport.CompleteProcess(ErrorTypes.OK);
        }

        /// <summary>
        /// Must follow any change in m_DataList's length, since slots past the old count would
        /// index outside the list in Add or AddWithView.
        /// </summary>
        public void OnDataUpdate()
        {
            m_View.SetDisplayAs(m_DataList.Count);
        }

        private void Remove(string key)
        {
            m_KeyToController[key].Destroy();
            m_KeyToController.Remove(key);
        }

        /// <summary>
        /// The view already instantiated the sub view, so the controller only loads its data onto
        /// it.
        /// </summary>
        private void AddWithView(int pos, string IDKey, SubView view)
        {
            TControllerType controller = GetNewController();
            m_KeyToController.Add(IDKey, controller);

            controller.Data = m_DataList[pos];
            LoadDataSubController<SubView>(controller, view);
        }

        /// <summary>
        /// Placeholder path: the controller loads its own view under WaitingPool, and once it is
        /// ready SendSubToView swaps it into the placeholder slot.
        /// </summary>
        private void Add(int pos, string IDKey)
        {
            TControllerType controller = GetNewController();
            m_KeyToController.Add(IDKey, controller);
            
            controller.Data = m_DataList[pos];

            LoadDataViewSubController<SubView>(controller, parent: WaitingPool, onViewControllerReady: (sub, subController) =>
            {
                SendSubToView(sub, IDKey);
            });
        }

        /// <summary>
        /// A false result means the slot was clipped while the view loaded, so its controller is
        /// destroyed.
        /// </summary>
        private void SendSubToView(SubView view, string key)
        {
            if (!m_View.AddSubViewClipped(view, key))
                Remove(key);
        }

        /// <summary>
        /// Detaches all three handlers so the view no longer calls into this destroyed controller,
        /// then clears the view.
        /// </summary>
        public override void Destroy()
        {
            if (m_View.OnClipElementBlank != null) m_View.OnClipElementBlank -= Add;
            m_View.OnUnClipElement -= Remove;
            m_View.OnClipElementView -= AddWithView;

            m_View.Clear();
            base.Destroy();
        }
    }
}
