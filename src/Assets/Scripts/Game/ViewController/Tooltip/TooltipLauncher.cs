/*
 * Opens one tooltip at a time from a button; a click runs LaunchTooltip and plays a sound. Opening
 * clears the shared appearance content and instantiates the main tooltip asset under the button.
 * It then raises OnTooltipPreOpened so listeners can refill the content, and only after that
 * initializes the view from it. Once the tooltip closes, reopening stays blocked for 200 ms.
 */
using System;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.Scripts.Game.Data.Sounds;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.ViewController.Tooltip
{
    public class TooltipLauncher : SubView
    {
        [SerializeField] private Button m_LauncherButton;
        public MainTooltipAppearance m_MainTooltipAppearance;
        /// <summary>
        /// A destroyed tooltip compares equal to null under Unity's object equality, which is what
        /// lets LaunchTooltip open a new one.
        /// </summary>
        [HideInInspector] public GameObject m_TooltipGenerated;    //Which tooltip opened by this launcher? We should not let multiple toolip being opened per launcher

        public Action<MainTooltipAppearance> OnTooltipPreOpened;
        private bool m_OpeningLocked;

        public UnityEvent OnTooltipLauncherClicker => m_LauncherButton.onClick ?? new Button.ButtonClickedEvent();

        private void PlayTooltipAppearanceSfx()
        {
            Sounds.PlaySfx(KeySounds.Tooltip_Appearance);
        }
        
        private void Start()
        {
            OnTooltipLauncherClicker.AddListener(LaunchTooltip);
            // A separate listener, so the sound also plays when LaunchTooltip returns early.
            OnTooltipLauncherClicker.AddListener(PlayTooltipAppearanceSfx);
        }

        public void LaunchTooltip()
        {
            if(m_TooltipGenerated != null || m_OpeningLocked) return;

            m_MainTooltipAppearance.m_Content.Clear();
            m_TooltipGenerated = Instantiate(AssetBank.GetAsset<GameObject>(m_MainTooltipAppearance.m_MainTooltipAssetID), m_LauncherButton.transform);

            m_OpeningLocked = true;
            var mainTooltipView = m_TooltipGenerated.GetComponent<MainTooltipView>();
            mainTooltipView.OnDestroy += DelayAnotherOpening;
            AddSubView(mainTooltipView);
            RemoveSubView(mainTooltipView);
            // Must come before Initialize, which builds child views from m_Content, just cleared
            // above.
            OnTooltipPreOpened?.Invoke(m_MainTooltipAppearance);
            mainTooltipView.Initialize(m_MainTooltipAppearance, m_LauncherButton.GetComponent<RectTransform>());
        }

        private async void DelayAnotherOpening()
        {
            // Until this delay ends after the tooltip closes, clicks on the launcher are ignored.
            await Task.Delay(200);
            m_OpeningLocked = false;
        }

        public override void Dispose(bool propagation = false)
        {
            OnTooltipLauncherClicker.RemoveListener(PlayTooltipAppearanceSfx);
            OnTooltipLauncherClicker.RemoveListener(LaunchTooltip);
            base.Dispose(propagation);
        }
    }
}
