/*
 * Builds a player portrait from appearance data. Initialize must supply an asset lookup first, or
 * PersonalizeAvatar logs an error and returns. Each facial part looks up "Portrait_" plus its
 * asset id: a sprite goes onto the part's Image, and a prefab replaces the part's children and
 * hides that Image. Colors are then applied to the face, eyes and hair parts, and PersonalizeClub
 * swaps in the goalkeeper or outfield jersey and tints it with the club colors.
 */
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Components
{
    public class PlayerPortraitDisplayer : MonoBehaviour
    {
        [SerializeField] Transform m_Face = null;
        [SerializeField] Transform m_FaceShadow = null;
        [SerializeField] Transform m_EyeLids = null;
        [SerializeField] Transform m_FacialHair = null;
        [SerializeField] Transform m_Haircut = null;
        [SerializeField] Transform m_NoseStrips = null;
        [SerializeField] Transform m_EarringL = null;
        [SerializeField] Transform m_EarringR = null;
        [SerializeField] Transform m_Necklace = null;
        [SerializeField] Transform m_FacialTattoo = null;
        [SerializeField] Transform m_HairBack = null;
        [SerializeField] Transform m_Eyes = null;
        [SerializeField] Transform m_EyesBrows = null;
        [SerializeField] Transform m_NeckTattoo = null;
        [SerializeField] UIRenderedContainer m_JerseyContainer = null;
        public bool m_IsGK;

        private Func<string, UnityEngine.Object> m_GetAssetMethod;
        /// <summary>
        /// Maps each part's transform to the prefab instance created for it, overwritten on every
        /// replacement.
        /// </summary>
        private readonly Dictionary<Transform, GameObject> m_SrcToReplacement = new Dictionary<Transform, GameObject> ();

        public PlayerAppearance CurrentAppearance
        {
            get; private set;
        }

        public void Initialize(Func<string, UnityEngine.Object> getAssetMethod)
        {
            m_GetAssetMethod = getAssetMethod;
        }

        public void PersonalizeAvatar(PlayerAppearance appearance)
        {
            if (m_GetAssetMethod == null)
            {
                Debug.LogError("Please initialize PlayerPortrait before use it");
                return;
            }
            CurrentAppearance = appearance;
            // The face asset id is applied to m_FaceShadow, not m_Face; m_Face receives only a
            // color below.
            ApplyAppearancePart(appearance.m_FaceAssetId, m_FaceShadow);
            ApplyAppearancePart(appearance.m_FacialHairAssetId, m_FacialHair);
            ApplyAppearancePart(appearance.m_HairAssetId, m_Haircut);
            ApplyAppearancePart(appearance.m_NeckTattooAssetId, m_NeckTattoo);
            ApplyAppearancePart(appearance.m_NecklaceAssetId, m_Necklace);
            ApplyAppearancePart(appearance.m_EarringLAssetId, m_EarringL);
            ApplyAppearancePart(appearance.m_EarringRAssetId, m_EarringR);
            ApplyAppearancePart(appearance.m_EyeBrowsAssetId, m_EyesBrows);
            ApplyAppearancePart(appearance.m_EyeLidsAssetId, m_EyeLids);
            ApplyAppearancePart(appearance.m_NoseStripsAssetId, m_NoseStrips);
            ApplyAppearancePart(appearance.m_FacialTattooAssetId, m_FacialTattoo);
            // The back of the haircut uses the same hair id with a "Back_" prefix, which makes the
            // lookup "Portrait_Back_" plus the id.
            ApplyAppearancePart("Back_" + appearance.m_HairAssetId, m_HairBack);


            // Facial color 1 tints the shadow and color 0 tints the face, so m_FacialColors needs
            // at least two entries.
            ApplyColorPart(appearance.m_FacialColors[1], m_FaceShadow);
            ApplyColorPart(appearance.m_FacialColors[0], m_Face);
            ApplyColorPart(appearance.m_EyesColor, m_Eyes);
            ApplyColorPartGroup(appearance.m_HairsColors, m_Haircut);
            ApplyColorPartGroup(appearance.m_HairsColors, m_HairBack);
            // Facial hair and eyebrows take the second hair color. With fewer than two hair
            // colors, they keep their current color and an error is logged.
            if (appearance.m_HairsColors.Count > 1)
            {
                ApplyColorPart(appearance.m_HairsColors[1], m_FacialHair);
                ApplyColorPart(appearance.m_HairsColors[1], m_EyesBrows);
            }
            else
                Debug.LogError("no enought color for hairs");
        }

        private void ApplyColorPart(Color color, Transform target)
        {
            // GetComponentsInChildren includes the target's own Image, so the target and every
            // nested Image get the same color.
            var images = target.GetComponentsInChildren<Image>();
            foreach (var img in images)
            {
                img.color = color;
            }
        }

        private void ApplyColorPartGroup(List<Color> color, Transform target)
        {
            // Only the first UIRenderedContainer found on the target or its children gets the
            // color list, which it applies by index.
            if (target.GetComponentInChildren<UIRenderedContainer>())
                target.GetComponentInChildren<UIRenderedContainer>().ApplyColor(color.ToArray());
        }

        /// <summary>
        /// An asset that is neither a usable sprite nor a prefab leaves the part unchanged. A
        /// sprite on a target without an Image also leaves it unchanged, because a sprite fails the
        /// GameObject check.
        /// </summary>
        private void ApplyAppearancePart(string assetID, Transform target)
        {
            var asset = m_GetAssetMethod("Portrait_" + assetID);
            Image img = target.GetComponent<Image>();
            if (asset is Sprite sprite && img)
            {
                img.sprite = sprite;
                img.enabled = true;
            }
            else if (asset is GameObject go)
            {
                var tChildCount = target.childCount;
                // Children are destroyed in reverse so that index order does not shift during the
                // loop.
                for (int i = tChildCount - 1; i >= 0; i--)
                {
                    Destroy(target.GetChild(i).gameObject);
                }
                m_SrcToReplacement[target] = Instantiate(go, target.transform);
                if (img)
                {
                    img.enabled = false;
                }
            }
        }
        public void PersonalizeClub(ClubAppearance appearance)
        {
            // The goalkeeper or outfield jersey is picked by m_IsGK and copied first, so
            // ApplyColor then tints the new jersey components.
            m_JerseyContainer.CopyContent(m_IsGK ? appearance.GKJerseyPrefab : appearance.PlayerJerseyPrefab);
            m_JerseyContainer.ApplyColor(appearance.ClubColors);
        }
        public void Personalize(PlayerAppearance appearance, ClubAppearance clubAppearance)
        {
            PersonalizeAvatar(appearance);
            PersonalizeClub(clubAppearance);
        }
    }
}
