/*
 * Adds router navigation to a main controller: GoTo, Back, BackTo, Close and ChainOpenClose
 * forward to a RouterMainManipulator built in AssignContext. AssignContext keeps the router-level
 * context and builds a separate nest context from it, so the NestController service accessors and
 * any sub controllers share that second object. RouteLayerType starts as Main and is what BackTo
 * passes to the router.
 */
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.Controller
{
    /// <summary>
    /// Router controller concern MainController ( LayoutGroup )
    /// </summary>
    public abstract class RouterController : NestController
    {
        protected Context m_Context;

        /// <summary>
        /// Constructor
        /// </summary>
        protected RouterController()
        {
            RouteLayerType = Route.Main;
        }

        public Route RouteLayerType { get; protected set; }

        protected RouterMainManipulator RouterAccess => m_Context.m_RouterAccessor;

        protected void GoTo(MainController newMainController)
        {
            RouterAccess.GoTo(newMainController);
        }

        protected void Back(uint numbTime, MainController author)
        {
            RouterAccess.Back(numbTime, author);
        }

        protected void Close(MainController mainController, bool immediate = false)
        {
            // A controller that is not ready (its view never became ready, or it was already
            // destroyed) is closed with immediate set.
            if (!mainController.IsReady)
                immediate = true;

            RouterAccess.Close(mainController, immediate);
        }

        /// <summary>
        /// Go Back to Controller instance type
        /// </summary>
        protected void BackTo<TController>() where TController : MainController
        {
            RouterAccess.BackTo<TController>(RouteLayerType);
        }

        protected void ChainOpenClose(MainController toClose, MainController toOpen)
        {
            RouterAccess.ChainOpenClose(toClose, toOpen);
        }

        public virtual void AssignContext(Context context)
        {
            // A new accessor is created on every call and written into the context passed in, so a
            // context shared between controllers ends up holding the last one; Clone gives each
            // caller its own shallow copy.
            context.m_RouterAccessor = new RouterMainManipulator(context.m_Router, context.m_Router.GlobalData.GameSave, context.m_Router.GlobalData.Config, context.m_Router.Services);
            m_Context = context;
            m_NestContext = new NestController.Context
            {
                m_Mediators = context.m_Mediators,
                m_Corouter = context.m_Corouter,
                m_RouterAccessor = context.m_RouterAccessor,
                m_WaitingPool = context.m_WaitingPool,
                m_AssetManager = context.m_AssetManager
            };
        }

        public class Context : NestController.Context
        {
            public Router m_Router;
            /// <summary>
            /// Hides the base field with a more specific type; the nest context copies its value
            /// into the base-typed field.
            /// </summary>
            public RouterMainManipulator m_RouterAccessor;

            /// <summary>
            /// Get a shallow copy
            /// </summary>
            public Context Clone()
            {
                return (Context)MemberwiseClone();
            }
        }
    }
}
