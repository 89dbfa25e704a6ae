/*
 * Displays the share screen: back and share buttons, the club logo and colours, name, formation,
 * rating, level with a fill bar, and a player list exposed for the controller to populate. Most
 * setters skip when their component is missing. The logo setter and ScreenShotMode have no such
 * check. ScreenShotMode plays a named animator state. Display attaches tap sounds to back and
 * share, and Dispose detaches them.
 */
using Assets.LorriTra.Addons.Scripts.ViewControllers.ListDisplayer;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.Sounds;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Assets.LorriTra.Core.Scripts.Utils.ExtensionsMethods;

namespace Assets.Scripts.Game.ViewController.ShareView
{
    public class ShareView : AnimatedInOutView
    {
        [SerializeField] private Button m_Back;
        [SerializeField] private Button m_Share;

        /// <summary>
        /// This names both the animator state played for screenshots and the value given to the
        /// AnimatorNecessities attribute on the animator field.
        /// </summary>
        private const string ScreenShotState = "ScreenShotState"; 
        [AnimatorNecessities(ScreenShotState, false)]
        public Animator m_Animator;

        [SerializeField] private UIRenderedContainer m_ClubLogo;
        [SerializeField] private TextMeshProUGUI m_ClubName;
        [SerializeField] private TextMeshProUGUI m_FormationName;
        [SerializeField] private TextMeshProUGUI m_TeamRating;
        [SerializeField] private TextMeshProUGUI m_ClubLvl;
        [SerializeField] private Image m_ClubLvlProgression;
        public ListView m_PlayerList;
        [SerializeField] private Transform m_PlayersContent;

        /// <summary>
        /// When a button is missing, each read returns a new empty UnityEvent. Listeners added to
        /// it are never raised, and each RemoveListener call targets a different instance.
        /// </summary>
        public UnityEvent OnBack => m_Back?.onClick ?? new UnityEvent();
        public UnityEvent OnShare => m_Share?.onClick ?? new UnityEvent();

        public ListView PlayerList => m_PlayerList;
        public ClubAppearance ClubLogoAssetID
        {
            set
            {
                // The logo content is copied from the appearance's prefab and then tinted with the
                // club's colours.
                m_ClubLogo.CopyContent(value.ClubLogoPrefab);
                m_ClubLogo.ApplyColor(value.ClubColors);
            }
        }
        public string ClubName
        {
            get => m_ClubName?.text;
            set
            {
                if (m_ClubName)
                {
                    m_ClubName.text = value;
                }
            }
        }
        public float LevelProgress
        {
            // Unlike the setter, the getter reads the image without checking that it is assigned.
            get => m_ClubLvlProgression.fillAmount;
            set
            {
                if (m_ClubLvlProgression)
                {
                    m_ClubLvlProgression.fillAmount = value;
                }
            }
        }
        public string FormationName
        {
            get => m_FormationName?.text;
            set
            {
                if (m_FormationName)
                {
                    m_FormationName.text = value;
                }
            }
        }
        public int TeamRating
        {
            // The getter parses the label text back into a number, so it depends on the text
            // having been written by the setter.
            get => int.Parse(m_TeamRating?.text);
            set
            {
                if (m_TeamRating)
                {
                    m_TeamRating.text = $"{value}";
                }
            }
        }
        public int ClubLvl
        {
            get => int.Parse(m_ClubLvl?.text);
            set
            {
                if (m_ClubLvl)
                {
                    m_ClubLvl.text = $"{value}";
                }
            }
        }

        /// <summary>
        /// Only true plays the screenshot state. Assigning false does nothing.
        /// </summary>
        public bool ScreenShotMode { set { if(value)m_Animator.Play(ScreenShotState); } }

        private void PlayReturnSfx()
        {
            Sounds.PlaySfx(KeySounds.Tap_Close);
        }

        private void PlayOpenSfx()
        {
            Sounds.PlaySfx(KeySounds.Tap_Open);
        }

        public void SetModeScreenShot()
        {
        }

        public override void Display(bool instant = false)
        {
            // Back plays the close tap and share plays the open tap.
            OnBack.AddListener(PlayReturnSfx);
            OnShare.AddListener(PlayOpenSfx);
            base.Display(instant);
        }

        public override void Dispose(bool propagation = false)
        {
            // This detaches the same two handlers that Display attached.
            OnBack.RemoveListener(PlayReturnSfx);
            OnShare.RemoveListener(PlayOpenSfx);
            base.Dispose(propagation);
        }
    }
}
