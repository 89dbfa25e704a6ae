using UnityEngine;

/// <summary>
/// What the launcher shows of the collection event it proposes.
/// </summary>
public struct FrenzyModeLauncherAppearance
{
    public int m_CollectionEventID;
    public string m_CollectionEventIconID;
    public Sprite m_CollectionEventIcon;
    public string m_FXAudioThemeAssetID;
    public GameObject m_FXAudioThemeAsset;
    /// <summary>Time to accept the event, in seconds; negative means no limit.</summary>
    public float m_Duration;
}

/// <summary>
/// Animator triggers of the launcher.
/// </summary>
public enum FrenzyModeLauncherState
{
    /// <summary>
    /// Names go to Animator.SetTrigger through ToString, so renaming a member breaks the matching
    /// animator parameter.
    /// </summary>
    ClickedNoAds,
    ClickedWithAds,
    AfterAds
}
