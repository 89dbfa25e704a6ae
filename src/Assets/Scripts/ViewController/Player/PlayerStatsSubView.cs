/*
 * Stats block of a player card, plus the star and XP widget it embeds. PlayerStatsSubView turns
 * raw values into UI: numbers become text, the position tag goes through Translate, and a country
 * code becomes the sprite named "Flag_" plus the code, fetched from AssetBank. It declares the
 * Flag, Portrait and Player_Card dictionaries as one dependency group. PlayerXPLevelUI drives the
 * XP slider and a fixed list of star slots whose visuals can be swapped for another prefab.
 */
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Data.GameSaves.sub;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Player
{
    public class PlayerStatsSubView : SubView
    {
        #region Fields

        [SerializeField]
        private TextMeshProUGUI m_RankText;
        [SerializeField]
        private PlayerXPLevelUI m_XPLevelUI;

        [SerializeField]
        private TextMeshProUGUI m_OverallRating;
        [SerializeField]
        private TextMeshProUGUI m_Position;
        [SerializeField]
        private Image m_Country;
        [SerializeField]
        private TextMeshProUGUI m_PlayerName;

        #endregion

        #region Properties

        public int Rank
        {
            set => m_RankText.text = value.ToString();
        }

        /// <summary>
        /// Skipped when no rating label is assigned, so cards without that field accept the value
        /// silently.
        /// </summary>
        public int OverallRating
        {
            set
            {
                if(m_OverallRating)
                    m_OverallRating.text = value.ToString();
            }
        }

        public string Position
        {
            set => m_Position.text = value.Translate();
        }

        public string Country
        {
            // For example, "FR" loads the sprite "Flag_FR"; the lookup runs on every assignment.
            set => m_Country.sprite = AssetBank.GetAsset<Sprite>("Flag_" + value);
        }

        public string PlayerName
        {
            get => m_PlayerName.text;
            set => m_PlayerName.text = value;
        }

        #endregion

        #region Methods

        public override void DeclareAssetDependencies(AssetDependencyClaim claim)
        {
            base.DeclareAssetDependencies(claim);

            claim.BeginDependencyGroup();
            claim.DeclareDependency( new DependencyClaim.Dictionary("Flag"));
            claim.DeclareDependency( new DependencyClaim.Dictionary("Portrait"));
            claim.DeclareDependency( new DependencyClaim.Dictionary("Player_Card"));
            claim.EndDependencyGroup();
        }

        public void SetXp(float xpProgress, int starLevel)
        {
            m_XPLevelUI.SetXp(xpProgress, starLevel);
        }

        public void SetNewStarPrefab(GameObject newStarPrefab)
        {
            m_XPLevelUI.ReplaceStarsPrefab(newStarPrefab);
        }
        #endregion
    }
    
    public class PlayerXPLevelUI : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private Slider m_LevelSlider;
        [SerializeField]
        private List<GameObject> m_Stars = new List<GameObject>();

        #endregion

        #region Methods

        public void SetXp(float xpProgress, int starLevel)
        {
            if(m_LevelSlider)
                m_LevelSlider.value = xpProgress;

            // Star i shows when i is below starLevel: with five stars and starLevel 3, stars 0 to
            // 2 show and stars 3 and 4 hide. With one star or none, nothing is toggled.
            for (int i = 0; i < m_Stars.Count; i++)
            {
                if(m_Stars.Count>1)
                    m_Stars[i].SetActive(i < starLevel);
            }
        }

        public void ReplaceStarsPrefab(GameObject newStarPrefab)
        {
            // Empties each slot and puts one new prefab instance in it; Destroy is deferred to the
            // end of the frame, so removing children while iterating the slot's transform works.
            foreach (var star in m_Stars)
            {
                foreach (Transform child in star.transform)
                {
                    Destroy(child.gameObject);
                }
                
                Instantiate(newStarPrefab, star.transform);
            }
        }
        #endregion
    }
    
}
