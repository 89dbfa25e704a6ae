/*
 * View half of the debug screen: the clear-prefs click calls whatever callback the controller
 * assigned, and does nothing when none is set.
 */
using System;
using Assets.LorriTra.Core.Scripts.Router.View;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Home
{
    public class DebugView : MainView
    {
        public Action OnClearPrefsGetClicked;

        public void OnClearPrefsClick()
        {
            OnClearPrefsGetClicked?.Invoke();
        }
    }
}
