/*
 * Drives the home screen: the player list, boost and club name sub views, share and settings
 * buttons, the FTUE helper and the Animator state triggers. Display starts the main loop sound if
 * it is not already playing and adds the share tap sound. Focus, FTUE, frenzy and focus-loss calls
 * are forwarded through delegates on GlobalGFCMediatorView, which the header view subscribes to.
 * This lets the header react without holding a reference to the home view.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Addons.Scripts.ViewControllers.ListDisplayer;
using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Router.View.Mediator;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub;
using Assets.Scripts.Game.Data.Sounds;
using Assets.Scripts.Game.ViewController.Home.sub;
using Assets.Scripts.ViewController.Home.sub;
using Assets.Scripts.ViewController.Popups.ClubDetails.sub;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Time = UnityEngine.Time;

namespace Assets.Scripts.ViewController.Home
{
    public class HomeView : MainView
    {
        #region Fields

        public ListView PlayerList;
        public UnityEngine.GameObject m_PlayGroundContainer;

        public AdsGlobalBoostSubView m_GlobalBoost;
        public ClubNameSubView m_TeamFormationModifier;

        [SerializeField] private Transform m_ShareBtnContainer;
        [SerializeField] private Button m_ShareBtn;
        /// <summary>
        /// Without a share button, each access returns a new event. The add and remove in Display
        /// and Dispose then act on separate throwaway events.
        /// </summary>
        public UnityEvent OnShare => m_ShareBtn?.onClick ?? new UnityEvent();
        [SerializeField] private Button m_SettingsButton;
        /// <summary>
        /// Unlike OnShare, this has no fallback, so the settings button must be assigned.
        /// </summary>
        public UnityEvent OnSettingsClicked => m_SettingsButton.onClick;
        
        public enum HomeViewState
        {
            Initial,
            Frenzy
        }

        [AnimatorNecessities(HomeViewState.Initial, AnimatorControllerParameterType.Trigger, false)]
        [AnimatorNecessities(HomeViewState.Frenzy, AnimatorControllerParameterType.Trigger, false)]
        [SerializeField] private Animator m_Animator;
        [SerializeField] private FtueHelpersSubView m_FtueHelper;
        public Assets.Scripts.Game.ViewController.Home.sub.FtueHelpersSubView FtueHelper => m_FtueHelper;
        private HomeViewState m_GraphicalState;

        public HomeViewState GraphicalState
        {
            get => m_GraphicalState;
            set
            {
                m_GraphicalState = value;
                // The trigger name is the enum name, so Frenzy fires the "Frenzy" trigger.
                m_Animator.SetTrigger(m_GraphicalState.ToString());
            }
        }

        public bool ShareEnabled
        {
            set
            {
                // Only toggles when the state differs, which avoids needless activation calls.
                if (m_ShareBtnContainer && m_ShareBtnContainer.gameObject.activeSelf != value)
                    m_ShareBtnContainer.gameObject.SetActive(value);
            }
        }

        public void SetTeamFormationState(ClubDetailsState state)
        {
            // The parent object is toggled, so the sub view is visible for every state except
            // Hidden.
            m_TeamFormationModifier.gameObject.transform.parent.gameObject.SetActive(
                state != ClubDetailsState.Hidden);
        }

        #endregion

        public UnityEngine.GameObject m_CollectionEventSlot;

        public bool TrailActive
        {
            // Reaches into the mediator's swipe trail, so GlobalMediator must be a
            // GlobalGFCMediatorView.
            set { ((GlobalGFCMediatorView)GlobalMediator).m_SwipeTrail.enabled = value; }
        }
        

        protected override void Awake()
        {
            base.Awake();
        }

        public override void AssignContext(AssetManager assetManagment, GlobalMediatorView globalMediator)
        {
            base.AssignContext(assetManagment, globalMediator);
        }

        public void PlayOpenSfx()
        {
            Sounds.PlaySfx(KeySounds.Tap_Open);
        }

        public void SortPlayerOrder()
        {
            int childCount = PlayerList.T.childCount;

            // Children are copied first because SetSiblingIndex reorders the transform while it is
            // walked.
            var children = new List<Transform>();
            for (int i = 0; i < childCount; i++)
            {
                var child = PlayerList.T.GetChild(i);
                children.Add(child);
            }

            // Sorts by descending world y. For example, y values 5, 2 and 8 become 8, 5, 2. In UI,
            // later siblings draw on top, so lower entries overlap higher ones.
            children = (from transform1 in children
                orderby -transform1.position.y
                select transform1).ToList();

            for (int i = 0; i < children.Count; i++)
            {
                var child = children[i];
                child.SetSiblingIndex(i);
            }
        }

        #region Behaviour

        public override void Display(bool instant = false)
        {
            base.Display(instant);

            // The check prevents a second main loop from starting each time the view is displayed.
            if (!Sounds.IsAlreadyLooping(KeySounds.MainLoop))
            {
                Sounds.PlaySfx(KeySounds.MainLoop);
            }

            OnShare.AddListener(PlayOpenSfx);
        }

        public override void Dispose(bool propagation = false)
        {
            OnShare.RemoveListener(PlayOpenSfx);
            base.Dispose(propagation);
        }

        /// <summary>
        /// The header handles this through SetModeHome: true moves its canvas to layer 0, and false
        /// restores its own layer.
        /// </summary>
        public void IsFocus(bool state)
        {
            ((GlobalGFCMediatorView)GlobalMediator)?.OnHeaderLayerSwitch?.Invoke(state);
        }

        public void ClubDetailsFtueAvailable()
        {
            ((GlobalGFCMediatorView)GlobalMediator).OnClubDetailsFtueAvailable?.Invoke();
        }

        public void ClubDetailsFtueGuided()
        {
            ((GlobalGFCMediatorView)GlobalMediator).OnClubDetailsFtueGuided?.Invoke();
        }

        public void FrenzyModeStart()
        {
            ((GlobalGFCMediatorView)GlobalMediator).OnFrenzyModeStart?.Invoke();
        }

        public void FrenzyModeEnd()
        {
            ((GlobalGFCMediatorView)GlobalMediator).OnFrenzyModeEnd?.Invoke();
        }

        /// <summary>
        /// The header responds by hiding its club details button.
        /// </summary>
        public void HomeViewLostFocus()
        {
            ((GlobalGFCMediatorView)GlobalMediator).OnHomeViewLostFocus?.Invoke();
        }

        #endregion
    }
}
