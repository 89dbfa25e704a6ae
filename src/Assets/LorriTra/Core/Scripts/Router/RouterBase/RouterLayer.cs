/*
 * Keeps one stack of open views, with the bottom view at index 0 and the top view at the end,
 * linked through RouteBehind to the layer drawn beneath. AddView starts a RouterLoader whose
 * events push each new view at the current sorting position and then advance that position.
 * ComputeFocus and ComputeViewQualities walk from the top down and continue into RouteBehind, so a
 * view that blocks or degrades what is behind it can affect every view below it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.RouterBase.LoadingPhase;
using Assets.LorriTra.Core.Scripts.Router.View;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.RouterBase
{
    public class RouterLayer
    {
        public readonly List<ViewController> m_Stack = new List<ViewController>();

        /// <summary>
        /// True after any load completes; each Close resets it to whether the stack still holds a
        /// view.
        /// </summary>
        public bool m_IsOperational;

        protected Router m_Router;

        public Action OnHierarchyChange;

        /// <summary>
        /// Next sorting order to hand out in this layer; it grows by each loaded view's
        /// GetSortingDeltaNeeded, and only ComputeLayering recounts it from zero.
        /// </summary>
        public int sortingLayerProgress;

        protected List<RouterLoader> m_LoadingInProcess = new List<RouterLoader>();

        string m_SortingLayerName = "";

        public RouterLayer(Router router, string layerName)
        {
            m_Router = router;
            m_SortingLayerName = layerName;
        }

        public RouterLayer RouteBehind { get; set; }

        public int ViewsNumb => m_Stack.Count;

        public string SortingLayerName
        {
            get => m_SortingLayerName;
            set
            {
                if (value == m_SortingLayerName) return;
                m_SortingLayerName = value;
                ComputeLayering();
            }
        }

        private void OnViewDisplayed()
        {
            OnHierarchyChange?.Invoke();
        }

        /// <summary>
        /// Walks from the top down. While first is true, each view gains focus. The first view with
        /// ChangeInteractivityBehind still gains focus, moves the click blocker to its
        /// SortingOrderStart on this layer and sets first to false, so every view below it, here
        /// and in layers behind, loses focus. Example: for stack [A, B, C] with only B flagged, C
        /// and B gain focus and A loses it.
        /// </summary>
        public void ComputeFocus(bool first)
        {
            for (var a = m_Stack.Count - 1; a >= 0; a--)
            {
                var viewController = m_Stack[a];

                if (first)
                {
                    if (viewController.MainView.ChangeInteractivityBehind)
                    {
                        first = false;
                        m_Router.MediatorView.ClickBlocker.gameObject.SetActive(true);

                        m_Router.MediatorView.ClickBlocker.sortingLayerName = SortingLayerName;
                        m_Router.MediatorView.ClickBlocker.sortingOrder = viewController.MainView.SortingOrderStart;
                    }

                    if (!viewController.MainController.AsFocus)
                    {
                        viewController.MainController.OnGetFocus();
                    }
                }
                else if (viewController.MainController.AsFocus)
                {
                    viewController.MainController.OnLostFocus();
                }
            }

            // When no layer is behind and no flagged view was met in any layer, the blocker is
            // hidden.
            if (RouteBehind)
            {
                RouteBehind.ComputeFocus(first);
            }
            else if (first)
            {
                m_Router.MediatorView.ClickBlocker.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each view, top first, gets the current quality. A view with ChangeQualityBehind whose
        /// m_QualityBehind has a lower enum value caps the quality for all views below it,
        /// including those in RouteBehind, so the value never rises on the way down.
        /// </summary>
        public void ComputeViewQualities(ViewQualityTypes quality = ViewQualityTypes.NORMAL)
        {
            for (var a = m_Stack.Count - 1; a >= 0; a--)
            {
                var viewController = m_Stack[a];

                viewController.MainView.ChangeViewQuality(quality);

                if (viewController.MainView.ChangeQualityBehind && quality > viewController.MainView.m_QualityBehind)
                {
                    quality = viewController.MainView.m_QualityBehind;
                }
            }

            if (RouteBehind)
            {
                RouteBehind.ComputeViewQualities(quality);
            }
        }

        /// <summary>
        /// Restarts at zero and gives each view, bottom first, a start equal to the sum of the
        /// deltas below it. Example: deltas 3 and 2 give starts 0 and 3 and leave progress at 5.
        /// </summary>
        private void ComputeLayering()
        {
            sortingLayerProgress = 0;

            for (var i = 0; i < m_Stack.Count; i++)
            {
                m_Stack[i].MainView.ApplySortingIndex(sortingLayerProgress, m_SortingLayerName);
                sortingLayerProgress += m_Stack[i].MainView.GetSortingDeltaNeeded();
            }
        }

        public void AddView(MainController mainController, IEnumerator preLoadCoroutine = null)
        {
            var rl = new RouterLoader(m_Router, mainController, sortingLayerProgress, preLoadCoroutine);
            m_LoadingInProcess.Add(rl);
            ListenLoader(rl);
            rl.Start();
        }

        public void ListenLoader(RouterLoader loader)
        {
            loader.OnViewCreated += OnNewView;
            loader.OnEndLoad += OnLoadEnd;
            loader.OnViewDisplayed += OnViewDisplayed;
        }

        protected void OnLoadEnd(RouterLoader loaderOver)
        {
            sortingLayerProgress += loaderOver.m_MainView.GetSortingDeltaNeeded();
            m_LoadingInProcess.Remove(loaderOver);
            m_IsOperational = true;
        }

        /// <summary>
        /// Places the view at the current progress and pushes it on top; OnLoadEnd later moves the
        /// progress past it.
        /// </summary>
        protected void OnNewView(MainController mainController, MainView mainView)
        {
            mainView.ApplySortingIndex(sortingLayerProgress, m_SortingLayerName);

            m_Stack.Add(new ViewController(mainController, mainView));
        }

        /// <summary>
        /// WaitForClose is an iterator, so toClose is closed only when the loader first advances
        /// that coroutine, not during this call.
        /// </summary>
        public void CloseOpenController(MainController toClose, MainController toOpen)
        {
            AddView(toOpen, WaitForClose(toClose));
        }

        IEnumerator WaitForClose(MainController toWait)
        {
            Close(toWait);
            yield return null; //Let it State the animation of transition
        }

        /// <summary>
        /// Closes the top view up to backNumb times and stops once one view remains. Example: four
        /// views and backNumb 5 close three.
        /// </summary>
        public void Back(uint backNumb, bool immediate = false)
        {
            for (var a = 0; a < backNumb; a++)
            {
                if (m_Stack.Count <= 1)
                {
                    // The first element should not be replaced
                    break;
                }

                var viewController = m_Stack[m_Stack.Count - 1];

                Close(viewController.MainController, immediate);
            }
        }

        /// <summary>
        /// Finds the lowest view whose controller is TController or a subclass, then closes
        /// everything above it, top first, and leaves that view open; does nothing if none matches.
        /// </summary>
        public void BackTo<TController>(bool immediate = false) where TController : MainController
        {
            var index = GetControllerTypeIndex<TController>();

            if (index >= 0)
            {
                for (var a = m_Stack.Count - 1; a > index; a--)
                {
                    Close(m_Stack[a], immediate);
                }
            }
        }

        public void Close<TController>(TController flow, bool immediate = false) where TController : MainController
        {
            if (!ContainsController(flow)) return;
            var controller = GetFromController(flow);
            Close(controller, immediate);
        }

        /// <summary>
        /// Removes the entry before notifying, so OnLostFocus, Dispose and OnHierarchyChange
        /// handlers already see the shorter stack; OnLostFocus runs even without focus.
        /// </summary>
        void Close(ViewController viewController, bool immediate = false)
        {
            m_Stack.Remove(viewController);
            m_IsOperational = m_Stack.Count > 0;

            viewController.MainController.OnLostFocus();
            viewController.MainController.Dispose(immediate);
            OnHierarchyChange?.Invoke();
        }

        /// <summary>
        /// Closes views immediately, top first. For ChangeScene, views whose exact controller type
        /// carries DontCloseOnSceneChangeAttribute are skipped, because base classes are not
        /// checked.
        /// </summary>
        public void CloseRouteImmediate(CloseRouteReason reason = CloseRouteReason.NoReason)
        {
            for (var a = m_Stack.Count - 1; a >= 0; a--)
            {
                if (reason == CloseRouteReason.ChangeScene &&
                    m_Stack[a].MainController.GetType().IsDefined(typeof(DontCloseOnSceneChangeAttribute), false))
                {
                    continue;
                }

                Close(m_Stack[a], true);
            }

            m_IsOperational = m_Stack.Count > 0;
        }

        /// <summary>
        /// Matches the exact type only; a subclass does not count, unlike the is test in
        /// GetControllerTypeIndex.
        /// </summary>
        public bool ContainsControllerType(Type type)
        {
            return m_Stack.Find((controller) => controller.MainController.GetType() == type) != null;
        }

        public static implicit operator bool(RouterLayer a)
        {
            return a != null;
        }

        public ViewController GetFromController(MainController mainController)
        {
            for (var a = 0; a < m_Stack.Count; a++)
            {
                if (m_Stack[a].MainController == mainController)
                {
                    return m_Stack[a];
                }
            }

            return null;
        }

        public bool ContainsController(MainController mainController)
        {
            for (var a = 0; a < m_Stack.Count; a++)
            {
                if (m_Stack[a].MainController == mainController)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Lowest index whose controller is TController or derives from it; -1 when none.
        /// </summary>
        protected int GetControllerTypeIndex<TController>() where TController : MainController
        {
            for (var a = 0; a < m_Stack.Count; a++)
            {
                if (m_Stack[a].MainController is TController) return a;
            }

            return -1;
        }
    }
}
