// Stand-in for Stan's Assets iOS Native user notifications (the permission request the game makes). Not Stan's Assets' code.
// The permission is granted; the answer comes on the main thread.
using System;
using System.Collections.Generic;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.iOS.UserNotifications
{
    public static class ISN_UNAuthorizationOptions
    {
        public const int Sound = 1 << 1;
        public const int Alert = 1 << 2;
    }

    public static class ISN_UNUserNotificationCenter
    {
        public static void RequestAuthorization(int options, Action<SA_Result> callback)
        {
            List<string> asked = new List<string>();
            if ((options & ISN_UNAuthorizationOptions.Alert) != 0) asked.Add("alert");
            if ((options & ISN_UNAuthorizationOptions.Sound) != 0) asked.Add("sound");
            Debug.Log("[Stan's Assets] notification authorization requested (" + string.Join(", ", asked) + "): granted");
            SA.Foundation.StandInMainThread.Post(() => callback?.Invoke(new SA_Result()));
        }
    }
}
