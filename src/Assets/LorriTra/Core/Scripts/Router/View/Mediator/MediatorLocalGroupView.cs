/*
 * Per-view cache of local mediators, plus the sorting start and layer that
 * MainView.ApplySortingIndex copies in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Assets.LorriTra.Core.Scripts.Router.View.Mediator
{
    public class MediatorLocalGroupView
    {
        protected List<LocalMediatorView> mediator = new List<LocalMediatorView>();

        public int m_SortingOrderStart;
        public string m_SortingLayer;

        /// <summary>
        /// Returns the first cached entry that is TMediator or a subclass of it; otherwise builds
        /// one through its parameterless constructor and caches it.
        /// </summary>
        public TMediator GetMediator<TMediator>() where TMediator : LocalMediatorView
        {
            for (var i = 0; i < mediator.Count; i++)
            {
                if (mediator[i] is TMediator)
                {
                    return (TMediator)mediator[i];
                }
            }

            mediator.Add(Activator.CreateInstance<TMediator>());
            return (TMediator)mediator[mediator.Count - 1];
        }
    }
}
