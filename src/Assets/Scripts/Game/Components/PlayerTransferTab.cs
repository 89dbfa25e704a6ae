/*
 * Drives one tab in a rank-based transfer tab row. Initialize sets the rank and whether the tab is
 * available; only an available tab shows its rank and listens for clicks. Selecting a tab updates
 * the animator and reports the rank through OnTabSelected. Deselecting stays silent.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Components
{
    public class PlayerTransferTab : MonoBehaviour
    {
        [SerializeField] private Button m_Button = null;
        [SerializeField] private TextMeshProUGUI m_RankText = null;
        [SerializeField] private Animator m_Animator = null;

        public int Rank { get; private set; }
        public bool IsSelected { get; private set; }

        public Action<int> OnTabSelected;

		private bool m_IsDisabled;
		/// <summary>
		/// The setter also pushes the value to the animator's IsDisabled bool.
		/// </summary>
		public bool IsDisabled
		{ 
			get 
			{ return m_IsDisabled; }
			set
			{
				m_IsDisabled = value;
				m_Animator.SetBool("IsDisabled", value);
			} 
		}

		// ACTIONS                  --------------------------------------------------
		public void Initialize(int rank, bool select = false, bool availableTab = true) 
		{
			Rank = rank;
            // An unavailable tab gets no click listener and no rank text, but it can still be
            // selected through the select argument.
            IsDisabled = !availableTab;
            if (availableTab)
            {
                if (m_RankText)
                    m_RankText.text = rank.ToString();
                if (m_Button)
                    m_Button.onClick.AddListener(SelectTab);
            }

            if (select)
                SelectTab();
            else
                UnselectTab();
        }

        /// <summary>
        /// Returns early when the tab is already selected, so repeated clicks fire OnTabSelected
        /// only once until UnselectTab runs.
        /// </summary>
        public void SelectTab()
        {
            if (IsSelected)
                return;

            IsSelected = true;
            m_Animator.SetBool("IsSelected", true);
            OnTabSelected?.Invoke(Rank);
        }

        /// <summary>
        /// Unlike SelectTab, this raises no event and is not skipped when the tab is already
        /// unselected.
        /// </summary>
        public void UnselectTab()
        {
            IsSelected = false;
            m_Animator.SetBool("IsSelected", false);
        }

        private void Destroy()
        {
            m_Button.onClick.RemoveListener(SelectTab);
        }
    }
}
