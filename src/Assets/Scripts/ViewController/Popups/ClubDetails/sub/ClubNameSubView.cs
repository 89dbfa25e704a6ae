/*
 * A name picker built on a DropDownButton. Assigning NameOptions clears the dropdown, sorts the
 * list in place when m_DoISortList is set, creates one labelled prefab per entry and snaps to the
 * first entry. SelectedIndex reads and snaps the dropdown, and SelectedValue maps that index back
 * into the stored list.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Addons.Scripts.Components;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.Scripts.Game.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Popups.ClubDetails.sub
{
    public class ClubNameSubView : SubView
    {
        [SerializeField] private DropDownButton m_SnapScroll;
        public DropDownButton SnapScroll => m_SnapScroll;
        public bool m_DoISortList = true;
        public UIRenderedContainer m_NameOptionPrefab;

        public Action<int> OnDropdownValueChanged
        {
            get => m_SnapScroll.OnChooseElement;
            set => m_SnapScroll.OnChooseElement = value;
        }

        public string SelectedValue
        {
            // Throws when the index is out of range, such as -1 or any index on an empty list.
            get => m_Options[SelectedIndex];
        }

        public int SelectedIndex
        {
            get => m_SnapScroll.SelectedIndex;
            set => m_SnapScroll.SnapTo(value, true);
        }

        private List<string> m_Options = new List<string>();

        public List<string> NameOptions
        {
            get => m_Options;
            set
            {
                m_SnapScroll.ClearElements();
                // Keeps the caller's list object, so sorting below also reorders that caller's
                // list.
                m_Options = value;
                if (m_DoISortList)
                {
                    m_Options.Sort();
                }

                foreach (var fOption in m_Options)
                {
                    var visual = Instantiate(m_NameOptionPrefab, m_SnapScroll.Content);
                    visual.SetText(fOption);
                }

                // Resets the selection to the first entry, so callers such as SwitchNames restore
                // the wanted index afterwards.
                m_SnapScroll.SnapTo(0, true);
            }
        }
    }
}
