/*
 * Dresses a player card for a rank appearance. CustomizeCard records the appearance, swaps prefab
 * parts into the configured containers when extra parts are enabled, and then tints named children
 * with the appearance colours. Portrait and club data go to the portrait displayer, which is
 * handed an asset-bank loader before each personalisation call. Part instances are named after
 * their container plus "_Appearance". In the editor, the same name is reapplied to container
 * children whenever the object is selected outside play mode.
 */
namespace Assets.Scripts.Game.ViewController.Player.Card
{
  using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
  using Assets.Scripts.Game.Components;
  using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
  using Assets.Scripts.Game.Data.GameSaves.sub;
  using Assets.Scripts.Game.Data.GameSaves.sub.Club;


  using TMPro;

  using UnityEngine;
  using UnityEngine.UI;

  public class PlayerAppearanceView : SubView
  {
    [SerializeField]
    private PlayerCardAppearanceRefs m_AssetLinks = null;

    /// <summary>
    /// Holds the last appearance passed to CustomizeCard; it is set before any part or colour is
    /// applied.
    /// </summary>
    public PlayerRankAppearanceSubCH CurrentApparance;
    [SerializeField] private PlayerPortraitDisplayer m_PlayerDisplayer = null;
    /// <summary>
    /// The setter does nothing when no displayer is assigned.
    /// </summary>
    public bool IsGK { get => m_PlayerDisplayer.m_IsGK; set { if (m_PlayerDisplayer) m_PlayerDisplayer.m_IsGK = value; } }

    public void CustomizeCard(PlayerRankAppearanceSubCH appearance)
    {
      CurrentApparance = appearance;
      // When extra parts are switched off, only the colours change and existing parts stay as they
      // are.
      if (m_AssetLinks.m_UserAdditionalParts)
      {
        SetAppearancePart(m_AssetLinks.m_BGContainer, appearance.CardBackgroundID);
        SetAppearancePart(m_AssetLinks.m_BottomContainer, appearance.PartBottomID);
        SetAppearancePart(m_AssetLinks.m_GlobalFXContainer, appearance.GlobalFxID);
        SetAppearancePart(m_AssetLinks.m_LeftContainer, appearance.PartLeftID);
        SetAppearancePart(m_AssetLinks.m_RightContainer, appearance.PartRightID);
        SetAppearancePart(m_AssetLinks.m_TopContainer, appearance.PartTopID);
      }
      ApplyColors(appearance.Colors);
    }

    public void SetPortrait(PlayerAppearance appearance)
    {
      if (!m_PlayerDisplayer)
      {
        return;
      }

      // The loader resolves each asset key through the asset bank, and it is passed again before
      // every personalisation call.
      m_PlayerDisplayer.Initialize(s => AssetBank.GetAsset<UnityEngine.Object>(s, true));
      m_PlayerDisplayer.PersonalizeAvatar(appearance);
    }

    public ClubAppearance ClubAppearance
    {
      set
      {
        m_PlayerDisplayer.Initialize(s => AssetBank.GetAsset<UnityEngine.Object>(s, true));
        m_PlayerDisplayer.PersonalizeClub(value);
      }
    }

    private void SetAppearancePart(RectTransform container, string newAppearanceID)
    {
      // A missing container or an empty ID keeps the part that is already there.
      if (!container || string.IsNullOrEmpty(newAppearanceID))
      {
        return;
      }

      for (int i = container.childCount - 1; i >= 0; i--)
      {
        // Destroy takes effect only at the end of the frame, so the old child is renamed first to
        // stop it carrying the part name until it is gone.
        container.GetChild(i).name = "todelete";
        Destroy(container.GetChild(i).gameObject);
      }

      RectTransform rectPartTop = AssetBank.GetAssetAsInstance<RectTransform>(newAppearanceID, container, true);
      // For a container named "Top", the instance becomes "Top_Appearance".
      rectPartTop.name = FormatPartName(container.name);
      rectPartTop.localPosition = Vector3.zero;
      // Zeroing the anchored position as well puts the part on its anchor point.
      rectPartTop.anchoredPosition = Vector3.zero;
    }

    private void ApplyColors(string[] colors)
    {
      // colors[i] goes to the child named by m_ColorsSwipeNames[i]. Colours past the end of that
      // list, and names with no matching child, are skipped.
      for (int i = 0; i < colors.Length; i++)
      {
        Color color;
        ColorUtility.TryParseHtmlString(colors[i], out color);
        if (m_AssetLinks.m_ColorsSwipeNames.Count > i)
        {
          Transform tran = this.transform.Find((string)m_AssetLinks.m_ColorsSwipeNames[i]);
          if (tran)
          {
            // Only the first matching component type, checked in this order, receives the colour.
            if (tran.GetComponent<Image>())
            {
              tran.GetComponent<Image>().color = color;
            }
            else if (tran.GetComponent<ParticleSystem>())
            {
              ParticleSystem.MainModule psMain = tran.GetComponent<ParticleSystem>().main;
              // MainModule is a struct view onto the particle system, so assigning through this
              // local copy still changes the system.
              psMain.startColor = new ParticleSystem.MinMaxGradient(color);
            }
            else if (tran.GetComponent<TextMeshProUGUI>())
            {
              tran.GetComponent<TextMeshProUGUI>().color = color;
            }
            else if (tran.GetComponent<UIRenderedContainer>())
            {

              tran.GetComponent<UIRenderedContainer>().ApplyColor(color);
            }
          }
        }
      }
    }

    private string FormatPartName(string parentName)
    {
      return parentName + "_Appearance";
    }

    private void OnDrawGizmosSelected()
    {
      // Runs only in edit mode, so names set at runtime by SetAppearancePart are never touched
      // here.
      if (Application.isPlaying)
      {
        return;
      }

      FormatChilds(m_AssetLinks.m_BGContainer);
      FormatChilds(m_AssetLinks.m_BottomContainer);
      FormatChilds(m_AssetLinks.m_LeftContainer);
      FormatChilds(m_AssetLinks.m_TopContainer);
      FormatChilds(m_AssetLinks.m_RightContainer);
      FormatChilds(m_AssetLinks.m_GlobalFXContainer);
    }

    private void FormatChilds(RectTransform parent)
    {
      if (!parent)
      {
        return;
      }

      //foreach child rename
      for (int i = 0; i < parent.childCount; i++)
      {
        parent.GetChild(i).name = FormatPartName(parent.name);
      }
    }
  }
}
