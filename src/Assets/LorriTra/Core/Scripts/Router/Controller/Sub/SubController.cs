/*
 * Base for child controllers loaded by a NestController. It shares its parent's nest context,
 * receives its view through AssignView before loading, and exposes OnDestroy, which the parent
 * handles by dropping it from its list.
 */
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using System;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.Controller.Sub
{
    public abstract class SubController : NestController
    {
        public Action<SubController> OnDestroy;

        protected SubView m_AssignedView
        {
            get => m_ViewBehaviour as SubView;
            set => m_ViewBehaviour = value;
        }

        protected RouterManipulator RouterAccess => m_NestContext.m_RouterAccessor;


        public void AssignContext(Context context)
        {
            m_NestContext = context;
        }

        protected void GoTo(MainController newMainController)
        {
            RouterAccess.GoTo(newMainController);
        }

        /// <summary>
        /// give a view in the time needed ( before load process )
        /// </summary>
        public abstract void AssignView(SubView view);

        /// <summary>
        /// When true and no view is given, the parent instantiates one from ViewID.
        /// </summary>
        public bool LinkToAView { get; protected set; } = true;
    }
}
