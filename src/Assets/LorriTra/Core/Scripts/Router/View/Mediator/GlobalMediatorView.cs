/*
 * Scene component holding UI objects shared by all views. These are the click blocker that
 * RouterLayer.ComputeFocus moves, the UI camera and plane distance used when sorting canvases, a
 * waiting-pool transform and an assignable sound manager. Start applies the orthographic settings
 * to the camera.
 */
using Assets.LorriTra.Core.Scripts.Sounds;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.View.Mediator
{
    public class GlobalMediatorView : MonoBehaviour
    {
        [SerializeField] private Transform m_WaitingPool;
        [SerializeField] private Canvas m_ClickBlocker;
        [SerializeField] private Camera m_UICamera;
        [SerializeField] private bool m_OrthographicMode = true;
        [SerializeField] private int m_PlaneDistance = 10;
        [SerializeField] private int m_OrtgraphicSize = 10;

        public Camera UICamera => m_UICamera;

        public Canvas ClickBlocker => m_ClickBlocker;

        public Transform WaitingPool => m_WaitingPool;
        public SoundManagerView SoundManagerView { get; set; }
        public bool OrthographicMode => m_OrthographicMode;

        public int PlaneDistance => m_PlaneDistance;

        void Start()
        {
            UICamera.orthographic = m_OrthographicMode;
            UICamera.orthographicSize = m_OrtgraphicSize;
        }

        /// <summary>
        /// Editor mirror of the orthographic flag only; the size is applied in Start.
        /// </summary>
        private void OnValidate()
        {
            if (UICamera)
            {
                UICamera.orthographic = m_OrthographicMode;
            }
        }
    }
}
