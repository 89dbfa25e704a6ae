// Stand-in for the IronSource Unity SDK (the rewarded video part the game calls). Not IronSource's code.
// The "ad" opens, plays for about a second, then is rewarded and closes; none is available while the device has no network
// (Application.internetReachability). Every event is posted to the main thread (the SynchronizationContext
// captured at the call, pumped each frame by the engine stand-in), one event after the other, through the
// static events of IronSourceEvents. IronSourceStandIn holds the switches a test may set.
using System;
using System.Threading;
using UnityEngine;

public sealed class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    private SynchronizationContext m_MainThread;
    private bool m_RewardedVideoInitialized;
    private bool m_ReportedAvailable;
    private bool m_Showing;

    private IronSource() { }

    public void init(string appKey, string adUnit)
    {
        m_MainThread = SynchronizationContext.Current;
        Debug.Log("[IronSource] init app key " + appKey + ", ad unit " + adUnit);
        if (adUnit != IronSourceAdUnits.REWARDED_VIDEO)
        {
            Debug.Log("[IronSource] ad unit " + adUnit + " is not served here");
            return;
        }
        // A fresh init has no ad loaded yet: availability comes with the event.
        m_RewardedVideoInitialized = true;
        m_ReportedAvailable = false;
        m_Showing = false;
        bool available = IronSourceStandIn.RewardedVideoAvailable;
        Post(() => ReportAvailability(available));
    }

    public void shouldTrackNetworkState(bool track)
    {
        Debug.Log("[IronSource] track network state: " + track);
    }

    public void validateIntegration()
    {
        Debug.Log("[IronSource] validate integration: rewarded video " + (m_RewardedVideoInitialized ? "initialized" : "not initialized") + ", stand-in adapter");
    }

    public bool isRewardedVideoAvailable()
    {
        return m_ReportedAvailable;
    }

    public void showRewardedVideo(string placementName)
    {
        Debug.Log("[IronSource] show rewarded video, placement " + placementName);
        if (!m_RewardedVideoInitialized || !m_ReportedAvailable || m_Showing)
        {
            string reason = !m_RewardedVideoInitialized ? "Rewarded video is not initialized"
                : m_Showing ? "A rewarded video is already showing" : "No ads to show";
            IronSourceError error = new IronSourceError(509, reason);
            Post(() => IronSourceEvents.RaiseShowFailed(error));
            return;
        }
        m_Showing = true;
        IronSourcePlacement placement = new IronSourcePlacement(placementName);
        Post(() =>
        {
            IronSourceEvents.RaiseOpened();
            // The video plays for a second before its reward.
            SynchronizationContext context = SynchronizationContext.Current ?? m_MainThread;
            System.Threading.Tasks.Task.Delay(1000).ContinueWith(_ => context.Post(__ =>
            {
                IronSourceEvents.RaiseRewarded(placement);
                Post(() =>
                {
                    m_Showing = false;
                    IronSourceEvents.RaiseClosed();
                });
            }, null));
        });
    }

    public void onApplicationPause(bool isPaused)
    {
        Debug.Log("[IronSource] application " + (isPaused ? "paused" : "resumed"));
    }

    /// <summary>Called when the test switch changes.</summary>
    internal void OnAvailabilitySwitchChanged(bool available)
    {
        if (!m_RewardedVideoInitialized) return;
        if (SynchronizationContext.Current != null) m_MainThread = SynchronizationContext.Current;
        Post(() => ReportAvailability(available));
    }

    private void ReportAvailability(bool available)
    {
        // Without a network no ad can be loaded.
        available &= Application.internetReachability != NetworkReachability.NotReachable;
        m_ReportedAvailable = available;
        IronSourceEvents.RaiseAvailabilityChanged(available);
    }

    private void Post(Action action)
    {
        SynchronizationContext context = SynchronizationContext.Current ?? m_MainThread;
        if (context == null) action();
        else context.Post(_ => action(), null);
    }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
}

/// <summary>Switches for tests (not part of the SDK). Default: an ad is available and its show succeeds.</summary>
public static class IronSourceStandIn
{
    private static bool s_RewardedVideoAvailable = true;

    /// <summary>Whether an ad is loaded. A change is reported through onRewardedVideoAvailabilityChangedEvent.</summary>
    public static bool RewardedVideoAvailable
    {
        get => s_RewardedVideoAvailable;
        set
        {
            if (s_RewardedVideoAvailable == value) return;
            s_RewardedVideoAvailable = value;
            Debug.Log("[IronSource] stand-in switch: rewarded video " + (value ? "available" : "unavailable"));
            IronSource.Agent.OnAvailabilitySwitchChanged(value);
        }
    }
}
