/*
 * Builds a tooltip bubble from a MainTooltipAppearance and places it around the launcher button.
 * Initialize must run once after instantiation. It sets the canvas sorting layer and creates one
 * child view per content entry. It then fixes the width and forces a layout rebuild so the height
 * is known, and only after that positions the bubble and its arrow. From then on, any left mouse
 * press or touch fires OnDestroy and destroys the tooltip.
 */
using System;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.ViewController.Tooltip
{
    public class MainTooltipView : SubView
    {
        /// <summary>
        /// Index into SortingLayer.layers, not a layer ID; the project needs at least this many
        /// layers plus one, or the lookup in Initialize is out of range.
        /// </summary>
        [SerializeField] private int m_SortingLayer = 7;
        protected MainTooltipAppearance m_Appearance;
        private Canvas m_Canvas;
        protected RectTransform m_LauncherButtonRectTransform;
        protected RectTransform m_TooltipRectTransform;

        /// <summary>
        /// Raised from Update just before the tooltip destroys itself; TooltipLauncher uses it to
        /// time the next opening.
        /// </summary>
        public Action OnDestroy;
        [SerializeField] protected RectTransform m_ArrowRectTransform;        //The Arrow/Stick of the tooltip

        public void Initialize(MainTooltipAppearance appearance, RectTransform launcherButtonRectTransform)
        {
            //Initializing logic
            m_Appearance = appearance;
            m_LauncherButtonRectTransform = launcherButtonRectTransform;
            m_TooltipRectTransform = gameObject.GetComponent<RectTransform>();
            
            //Adding the layering before all in Canvas component
            m_Canvas = GetComponent<Canvas>();
            m_Canvas.sortingLayerID = SortingLayer.layers[m_SortingLayer].id; 

            //Generating and adding tooltip contents
            foreach (SubTooltipAppearance subTooltipAppearance in appearance.m_Content)
            {
                // The content prefab is found by the entry's AssetID and must carry a
                // SubTooltipView, since the result is cast to one for SetAppearance.
                var subTooltipView = AssetBank.GetAssetAsInstance<SubView>(subTooltipAppearance.AssetID, gameObject.transform); 
                AddSubView(subTooltipView);
                ((SubTooltipView)subTooltipView).SetAppearance(subTooltipAppearance);
            }

            Sizing();
            // Without this rebuild, the rect size read by Positionning would still be the size
            // from before layout.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_TooltipRectTransform);
            Canvas.ForceUpdateCanvases();

            Positionning();
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
            {
                OnDestroy?.Invoke();
                Destroy(gameObject);
            }
        }

        protected void Sizing()
        {
            m_TooltipRectTransform.sizeDelta = new Vector2(m_Appearance.m_Width, 0);
        }

        protected void Positionning()         //Positions the tooltip speech bubble around the launcher button
        {
            // Rotates the up vector by m_Position degrees, then snaps each component to -1 or 1,
            // leaving near-zero components as they are; a value of 90 gives (-1, 0), placing the
            // tooltip to the left.
            Vector2 referencePosition = Quaternion.Euler(0, 0, (float)m_Appearance.m_Position) * Vector3.up;            
            referencePosition.x = referencePosition.x > 0.001f
                                      ? Mathf.CeilToInt(referencePosition.x)
                                      : referencePosition.x < -0.001f
                                          ? Mathf.FloorToInt(referencePosition.x)
                                          : referencePosition.x;
            referencePosition.y = referencePosition.y > 0.001f
                                      ? Mathf.CeilToInt(referencePosition.y)
                                      : referencePosition.y < -0.001f
                                          ? Mathf.FloorToInt(referencePosition.y)
                                          : referencePosition.y;

            // Component-wise product: with (-1, 0), the anchored position moves left by half the
            // tooltip width plus the whole launcher width.
            m_TooltipRectTransform.anchoredPosition = referencePosition * (m_TooltipRectTransform.rect.size / 2.0f + m_LauncherButtonRectTransform.rect.size);     //Positioning
            m_ArrowRectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, (float)m_Appearance.m_Position - 180)); //Pointing The Arrow at the Button
            m_ArrowRectTransform.anchoredPosition = -referencePosition * (m_TooltipRectTransform.rect.size / 2.0f);         //Positioning
        }
    }
}
