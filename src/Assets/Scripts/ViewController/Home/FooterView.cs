/*
 * Footer view whose public click methods call the home and debug callbacks that FooterController
 * assigns, doing nothing for any callback left unset.
 */
using System;
using Assets.LorriTra.Core.Scripts.Router.View;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Home
{
    public class FooterView : MainView
    {
        public Action OnHomeGetClicked;
        public Action OnDebugGetClicked;
        
        public void OnHomeClick()
        {
            OnHomeGetClicked?.Invoke();
        }

        public void OnDebugClick()
        {
            OnDebugGetClicked?.Invoke();
        }
    }
}
