/*
 * Child view registered on a parent view: Dispose raises OnDispose before base disposal so the
 * parent can unlist it, and AssignContext takes the parent's shared Context.
 */
using System;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour
{
    public abstract class SubView : ViewBehaviour
    {
        public Action<SubView> OnDispose;

        public override void Dispose(bool propagation = false)
        {
            OnDispose?.Invoke(this);
            base.Dispose(propagation);
        }

        public virtual void AssignContext(Context context)
        {
            m_Context = context;
        }
    }
}
