// Stand-in for the Tenjin Unity SDK (instance, connect, deferred deeplink, events, GDPR opt-in and opt-out the game calls).
// Not Tenjin's code. There is no attribution server: the deferred deeplink answer only says that no Tenjin link
// was clicked and whether this is the first session of the process. Calls are logged as "[Tenjin] ..." lines.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public static class Tenjin
{
    public delegate void DeferredDeeplinkDelegate(Dictionary<string, string> deferredLinkData);

    private static readonly Dictionary<string, BaseTenjin> s_Instances = new Dictionary<string, BaseTenjin>();

    /// <summary>One instance per API key, kept on a GameObject that survives scene loads.</summary>
    public static BaseTenjin getInstance(string apiKey)
    {
        string key = apiKey ?? "";
        if (s_Instances.TryGetValue(key, out BaseTenjin existing) && existing != null)
            return existing;
        GameObject go = new GameObject("Tenjin");
        UnityEngine.Object.DontDestroyOnLoad(go);
        BaseTenjin instance = go.AddComponent<BaseTenjin>();
        instance.ApiKey = key;
        s_Instances[key] = instance;
        Debug.Log("[Tenjin] instance created for API key " + key);
        return instance;
    }
}

public class BaseTenjin : MonoBehaviour
{
    private static bool s_SessionStartedInProcess;

    private readonly List<Tenjin.DeferredDeeplinkDelegate> m_DeeplinkCallbacks = new List<Tenjin.DeferredDeeplinkDelegate>();
    private Dictionary<string, string> m_DeeplinkData;
    private bool m_OptedIn;
    private List<string> m_OptOutParams;

    internal string ApiKey { get; set; }

    public void Connect()
    {
        if (m_DeeplinkData != null)
        {
            Debug.Log("[Tenjin] connect: already connected");
            return;
        }
        // First session is counted per process here, not per install as the SDK does, so every
        // launch starts with "true".
        bool firstSession = !s_SessionStartedInProcess;
        s_SessionStartedInProcess = true;
        m_DeeplinkData = new Dictionary<string, string>
        {
            { "clicked_tenjin_link", "false" },
            { "is_first_session", firstSession ? "true" : "false" }
        };
        Debug.Log("[Tenjin] connect (" + OptInState() + "), first session: " + firstSession);
        foreach (Tenjin.DeferredDeeplinkDelegate callback in m_DeeplinkCallbacks)
            AnswerDeeplink(callback);
        m_DeeplinkCallbacks.Clear();
    }

    /// <summary>The answer comes on the main thread once connected.</summary>
    public void GetDeeplink(Tenjin.DeferredDeeplinkDelegate deferredDeeplinkDelegate)
    {
        Debug.Log("[Tenjin] deferred deeplink requested");
        if (deferredDeeplinkDelegate == null) return;
        if (m_DeeplinkData == null) m_DeeplinkCallbacks.Add(deferredDeeplinkDelegate);
        else AnswerDeeplink(deferredDeeplinkDelegate);
    }

    public void SendEvent(string eventName)
    {
        // Events are only logged, never sent, whatever the opt-in or opt-out state.
        Debug.Log("[Tenjin] event " + eventName + " (" + OptInState() + ")");
    }

    public void OptIn()
    {
        m_OptedIn = true;
        m_OptOutParams = null;
        Debug.Log("[Tenjin] opt in");
    }

    public void OptOutParams(List<string> parameters)
    {
        m_OptOutParams = parameters == null ? new List<string>() : new List<string>(parameters);
        Debug.Log("[Tenjin] opt out params: " + string.Join(", ", m_OptOutParams));
    }

    private string OptInState()
    {
        if (m_OptOutParams != null) return "not sending " + string.Join(", ", m_OptOutParams);
        return m_OptedIn ? "opted in" : "no opt-in given";
    }

    private void AnswerDeeplink(Tenjin.DeferredDeeplinkDelegate callback)
    {
        Dictionary<string, string> data = new Dictionary<string, string>(m_DeeplinkData);
        SendOrPostCallback answer = _ =>
        {
            Debug.Log("[Tenjin] deferred deeplink answered: clicked_tenjin_link=" + data["clicked_tenjin_link"] + ", is_first_session=" + data["is_first_session"]);
            callback(data);
        };
        SynchronizationContext context = SynchronizationContext.Current;
        if (context == null) answer(null);
        else context.Post(answer, null);
    }
}
