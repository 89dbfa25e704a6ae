/*
 * Exposes a clickable sub-view whose OnClick forwards to any OnGetClicked subscriber, or does
 * nothing.
 */
using System;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using UnityEngine.UI;

namespace Assets.LorriTra.Addons.Scripts.ViewControllers
{
    public class ListExampleView : SubView
    {
        public Action OnGetClicked;
        public void OnClick()
        {
            OnGetClicked?.Invoke();
        }
    }
}
