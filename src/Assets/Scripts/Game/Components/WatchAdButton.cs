/*
 * Button view for an ad offer with three statuses. Setting CurrentStatus writes the status number
 * to the animator's "AdsStatus" int, and the other setters update optional text labels.
 */
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Components
{
    [RequireComponent(typeof(Button))]
    public class WatchAdButton : MonoBehaviour
    {
        public enum WatchAdButtonStatus
        {
            NotAvailable = 0,
            Loading = 1,
            Available = 2,
        }

        /// <summary>
        /// Write-only; the enum values 0, 1 and 2 are the integers the animator receives.
        /// </summary>
        public WatchAdButtonStatus CurrentStatus {
            set {
                m_Animator?.SetInteger("AdsStatus", (int)value);
            }
        }

        /// <summary>
        /// Declares that the animator needs an int parameter "AdsStatus", the name CurrentStatus
        /// writes.
        /// </summary>
        [AnimatorNecessities("AdsStatus", AnimatorControllerParameterType.Int)]
        [SerializeField] private Animator m_Animator = default;
        [SerializeField] private TextMeshProUGUI m_NextAdRewardMultiplierText = default;
        [SerializeField] private TextMeshProUGUI m_WatchAdText = default;

        /// <summary>
        /// Fetched on each access; RequireComponent ensures a Button exists.
        /// </summary>
        public Button Button => GetComponent<Button>();
        public int NextAdRewardMultiplier {
            set {
                if (m_NextAdRewardMultiplierText) {
                    // Writes e.g. "x3" for 3; skipped when no label is assigned.
                    m_NextAdRewardMultiplierText.text = "x" + value;
                }
            }
        }
        public string WatchAdText {
            set {
                if (m_WatchAdText) {
                    m_WatchAdText.text = value;
                }
            }
        }
    }
}
