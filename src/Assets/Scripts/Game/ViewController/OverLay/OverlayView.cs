/*
 * Overlay view that takes its in and out animation from AnimatedInOutView.
 */
using Assets.LorriTra.Core.Scripts.Router.View;
using UnityEngine;

namespace Assets.Scripts.Game.ViewController.OverLay
{
    public class OverlayView : AnimatedInOutView
    {
        public OverlayView()
        {
        }
    }
}
