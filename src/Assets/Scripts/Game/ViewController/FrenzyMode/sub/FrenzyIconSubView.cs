/*
 * Drives one tappable frenzy icon from spawn to removal. Initialize reads the assigned
 * FrenzyIconAppearance, rotates and labels the icon, points its particles at the chest collider
 * and starts a lifetime timer. Update drains the countdown fill and collects the icon when a touch
 * or a held mouse button is over it. After the collect animation, IconClickedAnimationEnd sends
 * the particles off, and OnIconClicked fires only when one arrives. An uncollected icon plays
 * NotTaken, and DestroyIcon raises OnIconDestroyed.
 */
using System;
using System.Collections;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.ViewController.FrenzyMode.sub
{
    public class FrenzyIconSubView : SubView
    {
        public Image m_IconImage;

        public TextMeshProUGUI m_IconText;

        public TextMeshProUGUI m_IconAmountText;

        [SerializeField] private Collider2D m_Collider;

        [SerializeField] private Image m_FillCountdownImage;

        [SerializeField] private ParticleSystem m_ParticleSystem;

        [AnimatorNecessities(FrenzyIconAnimationStates.Spawn, AnimatorControllerParameterType.Trigger, false)]
        [AnimatorNecessities(FrenzyIconAnimationStates.Collect, AnimatorControllerParameterType.Trigger, false)]
        [AnimatorNecessities(FrenzyIconAnimationStates.NotTaken, AnimatorControllerParameterType.Trigger, false)]
        [AnimatorNecessities(FrenzyIconAnimationStates.TextAppears, AnimatorControllerParameterType.Trigger, false)]
        [AnimatorNecessities(FrenzyIconAnimationStates.IncomeTextAppears, AnimatorControllerParameterType.Trigger, false)]
        [SerializeField] private Animator m_Animator;

        public FrenzyIconAppearance m_Appearance;

        public ParticleSystemForceField m_ChestAttractionForce;

        public SphereCollider m_ChestCollider;

        /// <summary>
        /// While this is set, the countdown fill stops and expiry waits, but touches can still
        /// collect the icon.
        /// </summary>
        public bool m_IsFrozen;

        private bool m_HasBeenCollected, m_IsOutdated, m_IsInitialized;

        private RectTransform m_IconRectTransform;

        public event Action<FrenzyIconAppearance> OnIconClicked;
        public event Action<FrenzyIconAppearance> OnIconDestroyed;

        private String m_KeyChestReceive;
        private bool m_IsDailyEvent;
        private void PlayChestReceiveSfx(double amount){
            Sounds.PlaySfx(m_KeyChestReceive);
        }

        private void PlayAppear(){
            Sounds.PlaySfx(m_IsDailyEvent ? Data.Sounds.KeySounds.Business_IconAppear : Data.Sounds.KeySounds.Matchday_IconAppear);
        }


        /// <summary>
        /// m_Appearance and m_ChestCollider must be set before this call; the parent is rotated
        /// before SetUpParticleSystem because that method reads the rotation.
        /// </summary>
        public void Initialize(bool isDaily)
        {
            m_KeyChestReceive = Data.Sounds.KeySounds.ChestReceiving;

            m_IconImage.sprite = m_Appearance.m_IconAsset;
            m_IconRectTransform = m_IconImage.gameObject.transform.parent.GetComponent<RectTransform>();
            m_IconRectTransform.Rotate(new Vector3(0, 0, m_Appearance.m_Angle));

            SetUpParticleSystem();

            m_IconText.text = m_Appearance.m_TextToPrint;
            m_IconAmountText.text = m_Appearance.m_IncomeValueText;

            m_Animator.SetTrigger(FrenzyIconAnimationStates.Spawn.ToString());
            StartCoroutine(AutoDestroyIn(m_Appearance.m_LifeDuration));
            m_IsInitialized = true;
            // True selects the Business sound keys in CollectIcon, and false selects the Matchday
            // ones.
            m_IsDailyEvent = isDaily;
        }

        void SetUpParticleSystem()
        {
            // Reading .material gives this renderer its own material copy, so the texture change
            // affects only this icon.
            var rend = m_ParticleSystem.GetComponent<ParticleSystemRenderer>();
            rend.material.mainTexture = m_Appearance.m_IconAsset.texture;

            m_ParticleSystem.trigger.SetCollider(0, m_ChestCollider);

            var particleSystemMain = m_ParticleSystem.main;
            // The angle is negated and converted to radians so the particles tilt with the icon;
            // an icon rotated 30 degrees gives about -0.524.
            particleSystemMain.startRotation = -m_IconRectTransform.rotation.eulerAngles.z * Mathf.Deg2Rad;
        }

        private void Update()
        {
            // The fill drops by deltaTime divided by the lifetime. With a 4 second lifetime it
            // loses 0.25 per second and, starting full, empties when expiry is due.
            if (m_IsInitialized && !m_IsFrozen)
                if (!m_HasBeenCollected && !m_IsOutdated)
                    m_FillCountdownImage.fillAmount -= (1f / m_Appearance.m_LifeDuration) * Time.deltaTime;

            // The button is checked while held, so dragging across icons collects each one
            // reached; the position comes from Input.mousePosition even for touches.
            if (!m_HasBeenCollected)
                if (Input.GetMouseButton(0) || Input.touchCount > 0)
                    if (m_Collider.OverlapPoint(UICamera.ScreenToWorldPoint(Input.mousePosition)))
                        CollectIcon();
        }

        /// <summary>
        /// Freezing only delays expiry if it is still on when the wait ends; time spent frozen
        /// before then still counts toward the lifetime.
        /// </summary>
        private IEnumerator AutoDestroyIn(float lifeDuration)
        {
            yield return new WaitForSeconds(lifeDuration);
            while (m_IsFrozen)
                yield return null;
            if(!m_HasBeenCollected)IconNotTaken();
        }

        /// <summary>
        /// Marking the icon outdated stops the countdown and makes CollectIcon skip collection; the
        /// disappear sound is left out during the two ending steps.
        /// </summary>
        public void IconNotTaken(FrenzyModeState state = FrenzyModeState.InProgress)
        {
            m_IsOutdated = true;

            if (state != FrenzyModeState.EndingFirstStep && state != FrenzyModeState.EndingSecondStep)
                Sounds.PlaySfx(Data.Sounds.KeySounds.Business_IconDisappear);

            m_Animator.SetTrigger(FrenzyIconAnimationStates.NotTaken.ToString());
        }

        public void DestroyIcon()
        {
            OnIconDestroyed?.Invoke(m_Appearance);
            Destroy(gameObject);
        }

        /// <summary>
        /// The swipe sound plays even for an outdated icon, but only a live icon is marked
        /// collected and animated.
        /// </summary>
        private void CollectIcon()
        {
            Sounds.PlaySfx(m_IsDailyEvent ? Data.Sounds.KeySounds.Business_Swipe : Data.Sounds.KeySounds.Matchday_Swipe);
            
            if (!m_IsOutdated)
            {
                m_HasBeenCollected = true;

                var rand = new System.Random();
                // Next(0, 100) returns 0 to 99, so a chance of 0.3 passes on 31 of 100 draws and a
                // chance of 1 always passes. Because of &&, the card's spacing check only runs
                // when the roll passes.
                var isTextShown = rand.Next(0, 100) <= m_Appearance.m_ChanceToPrintText * 100 &&
                                  m_Appearance.m_PlayerCardAssociated.CanFrenzyIconTextAppears(
                                      m_Appearance.m_TimeBetweenTwoTextPrinting);

                var isIncomeTextShown = rand.Next(0, 100) <= m_Appearance.m_ChanceToPrintCollectedAmountText * 100 &&
                                        m_Appearance.m_PlayerCardAssociated.CanFrenzyIconIncomeTextAppears(
                                            m_Appearance.m_TimeBetweenTwoCollectedAmountTextPrinting);

                if (isTextShown)
                {
                    m_Animator.SetTrigger(FrenzyIconAnimationStates.TextAppears.ToString());
                }

                if (isIncomeTextShown)
                    m_Animator.SetTrigger(FrenzyIconAnimationStates.IncomeTextAppears.ToString());

                m_Animator.SetTrigger(FrenzyIconAnimationStates.Collect.ToString());
            }
        }

        /// <summary>
        /// Stop comes before the duration change because Unity does not allow setting a particle
        /// system's duration while it plays.
        /// </summary>
        public void IconClickedAnimationEnd()
        {
            m_ParticleSystem.Clear();
            m_ParticleSystem.Stop();

            var particleSystemMain = m_ParticleSystem.main;
            particleSystemMain.duration = 2f;
            particleSystemMain.startLifetime = 2f;

            var particleSysSizeOverLifetime = m_ParticleSystem.sizeOverLifetime;
            particleSysSizeOverLifetime.enabled = true;

            var particleSysColorOverLifetime = m_ParticleSystem.colorOverLifetime;
            particleSysColorOverLifetime.enabled = true;

            var particleSysRotationOverLifetime = m_ParticleSystem.rotationOverLifetime;
            particleSysRotationOverLifetime.enabled = true;

            var particleSystemVelocityOverLifetime = m_ParticleSystem.velocityOverLifetime;
            particleSystemVelocityOverLifetime.enabled = true;

            m_ParticleSystem.externalForces.AddInfluence(m_ChestAttractionForce);
            m_ParticleSystem.time = 0f;
            m_ParticleSystem.Play();

            // ParticleReachChest is subscribed first and destroys the object, but Unity defers
            // Destroy to the end of the frame, so the sound handler still runs.
            m_ParticleSystem.gameObject.GetComponent<ParticleTriggerLifeTime>().OnParticleReachDestination += ParticleReachChest;
            m_ParticleSystem.gameObject.GetComponent<ParticleTriggerLifeTime>().OnParticleReachDestination += PlayChestReceiveSfx;
        }

        /// <summary>
        /// The amount is ignored; OnIconClicked is raised here, when a particle arrives, not at the
        /// touch.
        /// </summary>
        void ParticleReachChest(double amount)
        {
            OnIconClicked?.Invoke(m_Appearance);
            Destroy(gameObject);
        }
    }
}
