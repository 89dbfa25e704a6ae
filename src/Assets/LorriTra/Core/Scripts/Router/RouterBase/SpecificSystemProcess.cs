/*
 * ScriptableObject base for router-tied processes: Initialize stores a Router and a RouterState
 * for subclasses, and OnRouterInitializeComplete is an empty virtual hook.
 */
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.RouterBase
{
    public class SpecificSystemProcess : ScriptableObject
    {
        protected Router Router { get; private set; }
        protected RouterState State { get; private set; }

        public virtual void Initialize(Router router, RouterState state)
        {
            Router = router;
            State = state;
        }

        public virtual void OnRouterInitializeComplete()
        {
        }
    }
}
