/*
 * Serializable set of inspector links: a switch plus containers for swappable card parts, and the
 * names of children that receive the appearance colours in list order.
 */
namespace Assets.Scripts.Game.ViewController.Player.Card
{
  using System.Collections.Generic;

  using UnityEngine;

  [System.Serializable]
  public class PlayerCardAppearanceRefs
  {
    [Header("Prefabs switch part (null = not used)")]
    public bool m_UserAdditionalParts = true;
    public RectTransform m_TopContainer, m_BottomContainer, m_LeftContainer, m_RightContainer, m_BGContainer, m_GlobalFXContainer;

    [Header("Colors")]
    public List<SoftLinks> m_ColorsSwipeNames;
  }

}
