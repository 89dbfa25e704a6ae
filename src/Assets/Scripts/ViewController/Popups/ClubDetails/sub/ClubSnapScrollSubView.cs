/*
 * A snap-scrolling picker of asset previews. Assigning AssetsIds fetches each key's container from
 * AssetBank, copies it into a new prefab instance under m_Content and records it in m_Imgs, which
 * the details view tints through ApplyColors. SelectedIndex reads and sets the position through
 * the SnapScrollRect.
 */
using System.Collections.Generic;
using Assets.LorriTra.Addons.Scripts.Components;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.Scripts.Game.Components;
using UnityEngine;

namespace Assets.Scripts.ViewController.Popups.ClubDetails.sub
{
    public class ClubSnapScrollSubView : SubView
    {
        [SerializeField] private Transform m_Content;
        [SerializeField] private SnapScrollRect m_SnapScroll;
        public UIRenderedContainer m_Prefab;
        public List<UIRenderedContainer> m_Imgs = new List<UIRenderedContainer>();

        public SnapScrollRect SnapScrollRect => m_SnapScroll;

        #region ********** UNITY METHODS **********
        
        private List<string> m_AssetsIds;
        private int m_SelectedIndex;

        public List<string> AssetsIds
        {
            get => m_AssetsIds;
            set
            {
                // Items are appended in key order, and nothing here clears m_Imgs or earlier
                // children. On a first assignment, item i matches AssetsIds[i], so IndexOf results
                // line up with SelectedIndex.
                m_AssetsIds = value;
                value.ForEach(key =>
                {
                    var asset = AssetBank.GetAsset<UIRenderedContainer>(key);
                    var item = Instantiate(m_Prefab, m_Content);
                    item.CopyContent(asset);
                    m_Imgs.Add(item);
                });
            }
        }

        public int SelectedIndex
        {
            get => m_SnapScroll.SelectedIndex;
            set => m_SnapScroll.SnapTo(value, true);
        }

        #endregion
    }
}
