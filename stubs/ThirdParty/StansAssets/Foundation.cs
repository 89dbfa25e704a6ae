// Stand-in for Stan's Assets Foundation (SA_Result, SA_Error, SA_ScreenUtil and the small event holder the plugins use).
// Not Stan's Assets' code.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace SA.Foundation.Templates
{
    public class SA_Result
    {
        /// <summary>A successful result.</summary>
        public SA_Result() { }

        public SA_Error Error { get; }

        public bool IsSucceeded => Error == null;
    }

    public class SA_Error
    {
        private readonly int m_Code;
        private readonly string m_Message;

        public string FullMessage => m_Code + "::" + m_Message;
    }
}

namespace SA.Foundation.Events
{
    /// <summary>Listeners of one plugin event.</summary>
    public class SA_Event<T>
    {
        private readonly List<Action<T>> m_Listeners = new List<Action<T>>();

        public void AddListener(Action<T> listener)
        {
            if (listener != null) m_Listeners.Add(listener);
        }
    }
}

namespace SA.Foundation.Utility
{
    public static class SA_ScreenUtil
    {
        /// <summary>Captures the screen on the next frame (the engine stand-in's screenshot) and hands it over.</summary>
        public static void TakeScreenshot(Action<Texture2D> callback)
        {
            SA.Foundation.StandInMainThread.Post(() =>
            {
                Texture2D screenshot = ScreenCapture.CaptureScreenshotAsTexture();
                Debug.Log("[Stan's Assets] screenshot taken " + screenshot.width + "x" + screenshot.height);
                callback?.Invoke(screenshot);
            });
        }
    }
}

namespace SA.Foundation
{
    /// <summary>Plugin answers come on the main thread: posted to the current SynchronizationContext
    /// (pumped each frame by the engine stand-in), or at once when there is none.</summary>
    internal static class StandInMainThread
    {
        internal static void Post(Action action)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            if (context == null) action();
            else context.Post(_ => action(), null);
        }
    }
}
