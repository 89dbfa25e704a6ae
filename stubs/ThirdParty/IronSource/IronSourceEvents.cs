// Stand-in for the IronSource Unity SDK's event receiver and its rewarded video events. Not IronSource's code.
// The game adds it as a component of a "IronSourceEvents" GameObject; the events are static, as the game uses them.
using System;
using UnityEngine;

public sealed class IronSourceEvents : MonoBehaviour
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    private static void Note(string what)
    {
        Debug.Log("[IronSource] event " + what);
        if (FindObjectOfType<IronSourceEvents>(true) == null)
            Debug.LogWarning("[IronSource] no IronSourceEvents object in the scene while raising " + what);
    }

    internal static void RaiseOpened()
    {
        Note("onRewardedVideoAdOpenedEvent");
        onRewardedVideoAdOpenedEvent?.Invoke();
    }

    internal static void RaiseClosed()
    {
        Note("onRewardedVideoAdClosedEvent");
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void RaiseAvailabilityChanged(bool available)
    {
        Note("onRewardedVideoAvailabilityChangedEvent(" + available + ")");
        onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    }

    internal static void RaiseRewarded(IronSourcePlacement placement)
    {
        Note("onRewardedVideoAdRewardedEvent(" + placement + ")");
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
    }

    internal static void RaiseShowFailed(IronSourceError error)
    {
        Note("onRewardedVideoAdShowFailedEvent(" + error + ")");
        onRewardedVideoAdShowFailedEvent?.Invoke(error);
    }
}

public sealed class IronSourceError
{
    private readonly int m_Code;
    private readonly string m_Description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        m_Code = errorCode;
        m_Description = errorDescription;
    }

    public int getCode() => m_Code;

    public int getErrorCode() => m_Code;

    public string getDescription() => m_Description;

    public override string ToString() => m_Code + " : " + m_Description;
}

/// <summary>
/// Keeps only a placement name and exposes no getter for it, whereas the SDK's placement also
/// carries a reward name and amount with getters.
/// </summary>
public sealed class IronSourcePlacement
{
    private readonly string m_PlacementName;

    public IronSourcePlacement(string placementName)
    {
        m_PlacementName = placementName;
    }

    public override string ToString() => "placement " + m_PlacementName;
}
