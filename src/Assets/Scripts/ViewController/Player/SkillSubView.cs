/*
 * Skill button view: write-only string properties set the label texts, an HTML color string tints
 * the skill background, and IsMaxLevelReached switches between the max-level badge and the price
 * block while disabling or enabling the button.
 */
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.Scripts.Game.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Player
{
    public class SkillSubView : SubView
	{
        [SerializeField]
        private TextMeshProUGUI m_AttributeText;
        [SerializeField]
        public Image m_SkillBackground;
        
        [SerializeField]
        public Image m_SoftCurrencyBackground;
        [SerializeField]
        private TextMeshProUGUI m_SoftCurrencyText;
        [SerializeField]
		private TextMeshProUGUI m_TrainCountText;
        [SerializeField]
        private TextMeshProUGUI m_IncomeRateText;

        [SerializeField]
        public Image m_MaxLevelBackground;

		public string Attribute { set => m_AttributeText.text = value; }

		/// <summary>
		/// Accepts strings that ColorUtility can parse, such as "#FF8800"; an unparsable value or a
		/// missing background leaves the color unchanged.
		/// </summary>
		public string AttributeBGColor { set
        {
	        if ( m_SkillBackground )
	        {
		        Color col;
		        if ( ColorUtility.TryParseHtmlString( value, out col ) )
		            m_SkillBackground.color = col;
	        }
        } }

		public string SoftCurrency { set => m_SoftCurrencyText.text = value; }

		public string TrainCount { set => m_TrainCountText.text = value; }

		public string IncomeRate { set => m_IncomeRateText.text = value; }

		/// <summary>
		/// Sets interactability on the same Button that SkillSubController adjusts afterwards, so
		/// the controller's later value wins.
		/// </summary>
		public bool IsMaxLevelReached { 
            set {
                m_MaxLevelBackground.gameObject.SetActive(value);
                m_SoftCurrencyBackground.gameObject.SetActive(!value);
                GetComponent<Button>().interactable = !value;
            }
        }
    }
}
