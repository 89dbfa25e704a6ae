/*
 * Card view for a replacement candidate. The controller pushes values through mostly write-only
 * properties: cost text, affordability (mirrored into the animator's EnoughSCToPurchase bool),
 * rank card look, portrait, club look and a goalkeeper flag. The stats and appearance child views
 * are registered in AssignContext. The buy listener is added in Display and removed in Dispose. A
 * click fires the animator's OnClick trigger before invoking OnBuyButtonClicked.
 */
using System;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.ViewController.Player.Card;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.ViewController.Player
{
    public class PlayerReplacementSubView : SubView
    {
        #region Fields

        [SerializeField]
        private Button m_BuyButton;
        [SerializeField]
        private TextMeshProUGUI m_CostText;
        [SerializeField]
        private PlayerStatsSubView m_PlayerStatsSubView;
        [SerializeField]
        private Animator m_Animator;

        private bool m_EnoughSCToPurchase;

        [SerializeField]
        private PlayerAppearanceView m_AppearanceView;

        [SerializeField]
        private PlayerPortraitDisplayer m_PlayerPortrait;

        #endregion

        #region Properties

        /// <summary>
        /// Write-only; the caller passes text that is already formatted.
        /// </summary>
        public string DisplayedCost { set => m_CostText.text = value; }

        public bool EnoughSCToPurchase
        {
            get => m_EnoughSCToPurchase;
            set
            {
                m_EnoughSCToPurchase = value;

                m_Animator.SetBool("EnoughSCToPurchase", value);
            }
        }

        public PlayerRankAppearanceSubCH RankAppearance
        {
            get => m_AppearanceView.CurrentApparance;
            set => m_AppearanceView.CustomizeCard(value);
        }

        public PlayerStatsSubView PlayerStatsSubView => m_PlayerStatsSubView;

        /// <summary>
        /// Each portrait setter initializes the portrait with an AssetBank loader before
        /// personalizing it, so either Appearance or ClubAppearance can be set first without a
        /// separate setup call.
        /// </summary>
        public PlayerAppearance Appearance
        {
            set
            {
                Func<string, Object> assetLoading = s => AssetBank.GetAsset<Object>(s);

                m_PlayerPortrait.Initialize(assetLoading);
                m_PlayerPortrait.PersonalizeAvatar(value);
            }
        }

        public ClubAppearance ClubAppearance
        {
            set
            {
                Func<string, Object> assetLoading = s => AssetBank.GetAsset<Object>(s);

                m_PlayerPortrait.Initialize(assetLoading);
                m_PlayerPortrait.PersonalizeClub(value);
            }
        }

        /// <summary>
        /// The setter passes only true through; assigning false leaves the appearance view's
        /// current IsGK untouched, so a card can be marked as goalkeeper here but never cleared.
        /// </summary>
        public bool m_IsGK
        {
            get { return m_AppearanceView.IsGK; }
            set { if (value) m_AppearanceView.IsGK = value; }
        }


        #endregion

        public Action OnBuyButtonClicked;

        #region Methods
        
        public override void AssignContext( Context context )
        {
            base.AssignContext( context );
            
            AddSubView( m_PlayerStatsSubView );
            AddSubView( m_AppearanceView );
        }

        public override void Display( bool instant = false )
        {
            base.Display( instant );

            m_BuyButton.onClick.AddListener( OnPriceButtonClicked );
        }

        /// <summary>
        /// The click animation plays on every press, affordable or not; whether a purchase follows
        /// is up to the OnBuyButtonClicked subscriber.
        /// </summary>
        void OnPriceButtonClicked()
        {
            m_Animator.SetTrigger("OnClick");

            OnBuyButtonClicked?.Invoke();
        }

        public override void Dispose( bool propagation = false )
        {
            base.Dispose( propagation );

            m_BuyButton.onClick.RemoveListener( OnPriceButtonClicked );
        }
        #endregion
    }
}
