// Stand-in for Stan's Assets Android Native (intents, activities, share composer, build version and local
// notifications the game calls). Not Stan's Assets' code. Started intents, shares and scheduled notifications
// are kept in public static lists (for tests) and logged; callbacks come on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Android.Content;

namespace SA.Android.Content
{
    public sealed class AN_Intent
    {
        public AN_Intent(string action, Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }
        public Uri Data { get; }

        public override string ToString() => Action + " " + Data;
    }
}

namespace SA.Android.App
{
    public class AN_Activity
    {
        /// <summary>Every intent started, oldest first.</summary>
        public static List<AN_Intent> StartedIntents { get; } = new List<AN_Intent>();
    }

    public sealed class AN_ProxyActivity : AN_Activity
    {
        /// <summary>Starts the intent and answers Android's RESULT_OK on the main thread.</summary>
        public void StartActivityForResult(AN_Intent intent, Action<AN_ActivityResult> callback)
        {
            StartedIntents.Add(intent);
            Debug.Log("[Stan's Assets] start activity for result: " + intent);
            // Always answers RESULT_OK (-1), whatever the intent; a real activity can also come
            // back cancelled.
            SA.Foundation.StandInMainThread.Post(() => callback?.Invoke(new AN_ActivityResult(-1)));
        }

        public void Finish()
        {
            // Only logs: nothing is closed here.
            Debug.Log("[Stan's Assets] proxy activity finished");
        }
    }

    public sealed class AN_ActivityResult
    {
        internal AN_ActivityResult(int resultCode)
        {
            ResultCode = resultCode;
        }

        public int ResultCode { get; }
    }

    public static class AN_NotificationCompat
    {
        public sealed class Builder
        {
            public string ContentTitle { get; private set; } = "";
            public string ContentText { get; private set; } = "";
            public int Defaults { get; private set; }

            public void SetContentTitle(string title) => ContentTitle = title ?? "";

            public void SetContentText(string text) => ContentText = text ?? "";

            public void SetDefaults(int defaults) => Defaults = defaults;
        }
    }

    public sealed class AN_AlarmNotificationTrigger
    {
        public TimeSpan Delay { get; private set; }

        public void SetDate(TimeSpan delay) => Delay = delay;
    }

    public sealed class AN_NotificationRequest
    {
        public AN_NotificationRequest(int identifier, AN_NotificationCompat.Builder content, AN_AlarmNotificationTrigger trigger)
        {
            Identifier = identifier;
            Content = content;
            Trigger = trigger;
        }

        public int Identifier { get; }
        public AN_NotificationCompat.Builder Content { get; }
        public AN_AlarmNotificationTrigger Trigger { get; }

        /// <summary>When the notification is due (UTC), set when it is scheduled.</summary>
        public DateTime FireTime { get; internal set; }
    }

    public static class AN_NotificationManager
    {
        /// <summary>Every notification scheduled and not removed (a request with the same id replaces the old one).</summary>
        public static List<AN_NotificationRequest> Scheduled { get; } = new List<AN_NotificationRequest>();

        public static void Schedule(AN_NotificationRequest request)
        {
            Scheduled.RemoveAll(r => r.Identifier == request.Identifier);
            request.FireTime = DateTime.UtcNow + request.Trigger.Delay;
            Scheduled.Add(request);
            Debug.Log("[Stan's Assets] Android notification " + request.Identifier + " scheduled in " + request.Trigger.Delay.TotalSeconds + "s: "
                + request.Content.ContentTitle + " / " + request.Content.ContentText);
        }

        /// <summary>Removes the pending (not yet due) or the delivered (due) ones; returns how many.</summary>
        internal static int RemoveScheduled(bool pending, DateTime now)
        {
            return Scheduled.RemoveAll(r => pending ? r.FireTime > now : r.FireTime <= now);
        }
    }
}

namespace SA.Android.OS
{
    /// <summary>
    /// VERSION is fixed at API level 30 here, whereas on a device the SDK reports that device's
    /// level.
    /// </summary>
    public static class AN_Build
    {
        public sealed class AN_BuildVersion
        {
            internal AN_BuildVersion(int sdkInt)
            {
                SDK_INT = sdkInt;
            }

            /// <summary>The Android API level of the device.</summary>
            public int SDK_INT { get; }
        }

        /// <summary>The device runs Android 11 (API level 30).</summary>
        public static AN_BuildVersion VERSION { get; } = new AN_BuildVersion(30);
    }
}

namespace SA.Android.Social
{
    public sealed class AN_ShareComposer
    {
        /// <summary>Every share made, oldest first.</summary>
        public static List<AN_ShareComposer> Shared { get; } = new List<AN_ShareComposer>();

        public string Title { get; private set; } = "";
        public string Text { get; private set; } = "";
        public List<Texture2D> Images { get; } = new List<Texture2D>();

        public void SetTitle(string title) => Title = title ?? "";

        public void SetText(string text) => Text = text ?? "";

        public void AddImage(Texture2D image) => Images.Add(image);

        /// <summary>Shows the share sheet; the callback comes on the main thread, when the user is back.</summary>
        public void Share(Action callback)
        {
            // No sheet is shown: the share is recorded and the callback is posted at once, with no
            // user action.
            Shared.Add(this);
            Debug.Log("[Stan's Assets] Android share: \"" + Title + "\" \"" + Text + "\" with " + Images.Count + " image(s)");
            SA.Foundation.StandInMainThread.Post(() => callback?.Invoke());
        }
    }
}
