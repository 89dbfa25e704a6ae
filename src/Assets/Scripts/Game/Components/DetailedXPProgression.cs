/*
 * Drives an XP bar made of sub-part widgets and plays its level-up sequence. Each frame, Update
 * eases the shown progression toward a 0..1 target and passes it to SetXp. SetXp scrubs the bar
 * animation, levels up every part the new value has crossed and plays the earn and level-up
 * animations. When the bar is full, LevelUpSequence starts a coroutine, either automatically or
 * from a caller. The coroutine fills the bar, sends each part toward a star with a staggered delay
 * and drives a progress state from how many parts have arrived. m_IsLevelUpGlobal freezes Update
 * and blocks re-entry until CompleteLevelUp rebuilds the parts and runs the stored callback.
 */
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.Scripts.Game.Data.GameSaves.sub;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Components
{
    public class DetailedXPProgression : MonoBehaviour
    {
        /// <summary>
        /// These are the animator state names this class plays; the AnimatorNecessities attributes
        /// on the animator fields below tag each animator with the names it is used with.
        /// </summary>
        private const string LevelUpState = "LevelUp";
        private const string EarnXpState = "EarnXp";
        private const string XpProgressState = "XpProgressState";
        private const string StarLevelUpStartState = "StarLevelUpStart";
        private const string StarLevelUpProgressState = "StarLevelUpProgress";
        private const string StarLevelUpEndState = "StarLevelUpEnd";
        private const string GlobalLevelUpStartState = "GlobalLevelUpStart";
        private const string GlobalLevelUpEndState = "GlobalLevelUpEnd";
        private const string GlobalLevelUpProgressState = "GlobalLevelUpProgress";

        [Header("Links")]
        public XpDetailledPart m_PrefabPart;
        public Transform m_PartContainer;
        public Transform m_GlobalLevelUpStar;
        public Transform m_GlobalStarLevelUpStar;

        [AnimatorNecessities(LevelUpState)] public Animator m_PlayerCardAnimator;
        [AnimatorNecessities(LevelUpState), AnimatorNecessities(EarnXpState), AnimatorNecessities(XpProgressState)] public Animator m_XpBarAnimator;
        [AnimatorNecessities(LevelUpState), AnimatorNecessities(EarnXpState)] public Animator m_MainPanelAnimator;
        [AnimatorNecessities(GlobalLevelUpStartState), AnimatorNecessities(GlobalLevelUpEndState), AnimatorNecessities(GlobalLevelUpProgressState),
            AnimatorNecessities(StarLevelUpStartState), AnimatorNecessities(StarLevelUpProgressState), AnimatorNecessities(StarLevelUpEndState)] public Animator m_GlobalLevelUp;

        [Header("Stars behaviour")]
        public string m_StarArrivalState = "StarArrival";
        public string m_StarIdleState = "StarIdle";
        public string m_StarHiddenState = "StarHidden";
        /// <summary>
        /// Star animators in display order; SetStarLevel shows the first starLevel of them and
        /// hides the rest.
        /// </summary>
        public List<Animator> m_StarsAvailable = new List<Animator>();

        /// <summary>
        /// These are layer indices passed to GetCurrentAnimatorStateInfo and Play(state, layer,
        /// normalizedTime), first to read the start clip's length and then to scrub the progress
        /// state.
        /// </summary>
        public int m_GlobalLevelUpLayerProgressIndex = 2;
        public int m_StarLevelUpLayerProgressIndex = 3;

        [Header("XP Gauge behaviour")]
        [HideInInspector] public int m_SubParts;

        /// <summary>
        /// This is the value Update eases toward, where 1 is a full bar; m_ProgressionValue is the
        /// value SetXp last showed.
        /// </summary>
        [Range(0,1)] public float m_ProgressionTargetValue;
        private float m_ProgressionValue;

        private List<XpDetailledPart> m_XpParts = new List<XpDetailledPart>();
        /// <summary>
        /// Count of parts already levelled up; SetXp compares it with the new count so that only
        /// newly crossed parts get LevelUp.
        /// </summary>
        private int m_LevelUpParts;

        private Action m_LevelUpComplete;

        /// <summary>
        /// The star level last passed to SetStarLevel, used to tell stars already shown apart from
        /// newly reached ones.
        /// </summary>
        public int m_StarLevelProgress;

        public int m_LayerOfXpProgressAnim = 1;

        
        /// <summary>
        /// While this is set, Update does nothing and a second LevelUpSequence returns at once;
        /// only CompleteLevelUp clears it.
        /// </summary>
        private bool m_IsLevelUpGlobal;
        private bool m_AutoLevelUp;

        public float m_ProgressionSmoothT = 0.3f;
        public float m_StarLerpDuration = 0.3f;
        public float m_DelayBetweenEach = 0.2f;
        public float m_GlobalLevelUpT = 0.3f;

        private float m_ProgressionVelocity;

        /// <summary>
        /// Number of released parts whose arrival callback has fired; the coroutine divides it by
        /// the part count to get the progress target.
        /// </summary>
        private int m_GlobalLevelUpProgression;
        private float m_ProgressLevelUpVelocity;


        /// <summary>
        /// Replaces the parts with subParts new instances and shows initialProgression at once,
        /// with no animation. Parts the value already covers are counted as levelled up without
        /// LevelUp being played on them.
        /// </summary>
        public void Initialize(float initialProgression, int subParts, bool autoLevelUp = false)
        {
            m_AutoLevelUp = autoLevelUp;
            foreach (var part in m_XpParts)
            {
                Destroy(part.gameObject);
            }
            m_XpParts.Clear();
            for (int i = 0; i < subParts; i++)
            {
                m_XpParts.Add(Instantiate(m_PrefabPart, m_PartContainer));
            }
            m_ProgressionTargetValue = initialProgression;
            SetXp(initialProgression, true);
        }

        /// <summary>
        /// SetXp runs here before any part exists, so its part count is 0; Initialize then builds
        /// four parts with automatic level-up turned on.
        /// </summary>
        private void Awake()
        {
            SetXp(0, true);
            SetStarLevel(0, true);
            Initialize(0, 4, true);
        }

        /// <summary>
        /// Example: with five stars, a previous level of 2 and a new level of 4, stars 0 and 1 play
        /// idle, stars 2 and 3 play arrival and star 4 is hidden.
        /// </summary>
        public void SetStarLevel(int starLevel, bool immediate = false)
        {
            for (int i = 0; i < m_StarsAvailable.Count; i++)
            {
                if (starLevel > i)
                {
                    m_StarsAvailable[i].Play(m_StarLevelProgress > i ? m_StarIdleState : m_StarArrivalState);
                }
                else
                {
                    m_StarsAvailable[i].Play(m_StarHiddenState);
                }
            }
            m_StarLevelProgress = starLevel;
        }
        
        public void SetXpTarget(float progression)
        {
            m_ProgressionTargetValue = progression;
        }

        public void SetXp(float progression, bool immediate = false)
        {
            m_XpBarAnimator.Play(XpProgressState, m_LayerOfXpProgressAnim, progression);
            // Example: with 4 parts and progression 0.6, newParts is floor(2.4) = 2. If 1 part was
            // already levelled up, only part 1 gets LevelUp below and the level-up animations
            // play.
            int newParts = Mathf.FloorToInt(progression * m_XpParts.Count);

            if (!immediate)
            {
                // The loop runs only from the old count to the new one, so a falling value levels
                // up nothing and only lowers the stored count.
                for (int i = m_LevelUpParts; i < newParts; i++)
                {
                    m_XpParts[i].LevelUp();
                }
                
                // EarnXp plays only when the value rises, so easing downward stays silent.
                if (m_ProgressionValue < progression)
                {
                    m_XpBarAnimator.Play(EarnXpState);
                    m_MainPanelAnimator.Play(EarnXpState);
                }

                if (m_LevelUpParts < newParts)
                {
                    m_PlayerCardAnimator.Play(LevelUpState);
                    m_XpBarAnimator.Play(LevelUpState);
                    m_MainPanelAnimator.Play(LevelUpState);
                }                
            }

            m_ProgressionValue = progression;
            m_LevelUpParts = newParts;
        }

        void Update()
        {
            if (m_IsLevelUpGlobal) return;
            // SmoothDamp eases the bar toward the target over about m_ProgressionSmoothT seconds.
            // Snapping once within 0.01 ends the slow tail, so the bar actually reaches the target
            // and the auto level-up check can see 1.
            float val = Mathf.SmoothDamp(m_ProgressionValue, m_ProgressionTargetValue, ref m_ProgressionVelocity, m_ProgressionSmoothT);
            if (Mathf.Abs(val - m_ProgressionTargetValue) < 0.01f)
                val = m_ProgressionTargetValue;
            if (val != m_ProgressionValue)
            {
                SetXp(val);
            }

            // The auto level-up fires each frame while the bar is full, but the guard in
            // LevelUpSequence ignores every call after the first.
            if (val >= 1 && m_AutoLevelUp)
                LevelUpSequence(false, null);
        }

        public void LevelUpSequence(bool hasStarLevelUp, Action onGlobalLevelUpComplete)
        {
            if (m_IsLevelUpGlobal) return;
            m_IsLevelUpGlobal = true;
            // The callback is stored, not called when the coroutine ends; it runs only in
            // CompleteLevelUp.
            m_LevelUpComplete = onGlobalLevelUpComplete;
            StartCoroutine(LevelUpSequenceCoroutine(hasStarLevelUp, onGlobalLevelUpComplete));
        }

        private IEnumerator LevelUpSequenceCoroutine(bool hasStarLevelUp, Action onGlobalLevelUpComplete)
        {
            m_GlobalLevelUpProgression = 0;
            m_GlobalLevelUp.Play(hasStarLevelUp ? StarLevelUpStartState : GlobalLevelUpStartState);
            // Waiting one frame lets the animator enter the start state, so the state info read
            // next reports that clip's length.
            yield return null;

            float elapsedT = 0;
            AnimatorStateInfo stateInfo = m_GlobalLevelUp.GetCurrentAnimatorStateInfo(hasStarLevelUp ? m_StarLevelUpLayerProgressIndex : m_GlobalLevelUpLayerProgressIndex);
            float duration = stateInfo.length;
            // fill the rest until the end;
            while (elapsedT < duration)
            {
                // m_ProgressionValue is updated by each SetXp, so the lerp's start point moves
                // toward 1 every frame and the fill slows as it nears full. The SetXp(1) after the
                // loop makes sure the bar ends full with every part levelled up.
                SetXp(Mathf.Lerp(m_ProgressionValue, 1f, elapsedT / duration), false);
                elapsedT += Time.deltaTime;
                yield return null;
            }
            SetXp(1);

            int count = 0;
            // This keeps the target equal to the full bar now shown.
            SetXpTarget(1);
            m_XpParts.ForEach((XpDetailledPart part) => {
                // Delays grow with the part index. With 4 parts and a 0.2 s gap, the parts leave
                // at 0.2, 0.4, 0.6 and 0.8 s, and each arrival adds one to
                // m_GlobalLevelUpProgression.
                part.ReleaseToGlobalLevelUp(hasStarLevelUp ? m_GlobalStarLevelUpStar.position : m_GlobalLevelUpStar.position, m_StarLerpDuration, m_DelayBetweenEach * ++count, () => { m_GlobalLevelUpProgression++; });
            });
            // XpParts is animating, wait for them!
            float animProgress = 0;
            // Smoothed progress moves toward arrived/total, so it can pass 0.99 only after every
            // part has arrived. With 3 of 4 arrived, it settles near 0.75.
            while (animProgress < 0.99f)
            {
                animProgress = Mathf.SmoothDamp(animProgress, m_GlobalLevelUpProgression / (float)m_XpParts.Count, ref m_ProgressLevelUpVelocity, m_GlobalLevelUpT);
                m_GlobalLevelUp.Play(hasStarLevelUp ? StarLevelUpProgressState : GlobalLevelUpProgressState, hasStarLevelUp ? m_StarLevelUpLayerProgressIndex : m_GlobalLevelUpLayerProgressIndex, animProgress);
                yield return null;
            }
            // The end state plays, but the sequence flag stays set until CompleteLevelUp runs.
            m_GlobalLevelUp.Play(hasStarLevelUp ? StarLevelUpEndState : GlobalLevelUpEndState);
        }

        public void CompleteLevelUp()
        {
            // Clearing the list before Initialize means Initialize's destroy loop finds no
            // entries, so the old part objects are not destroyed here. autoLevelUp takes its
            // default of false here, so automatic level-up is off after the first completed
            // sequence.
            int newSubParts = m_XpParts.Count;
            m_XpParts.Clear();
            Initialize(0, newSubParts);
            m_IsLevelUpGlobal = false;
            m_LevelUpComplete?.Invoke();
        }


    }
}
