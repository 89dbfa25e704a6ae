/*
 * Wraps cross-platform and Android plugin calls to share a screenshot with text, open the store
 * page, send mail, and schedule or clear local notifications. The constructor reads the global
 * save handler once, and TestShare uses its first active club to fill the default share text. All
 * three scheduling methods share one static id counter, and each call increments it before
 * building its request. The Android SDK version and the build version string are read on first use
 * and then cached in fields.
 */
using System;
using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Data.GameSaves;
using SA.Android.App;
using SA.Android.Content;
using SA.Android.OS;
using static SA.Android.OS.AN_Build;
using SA.Android.Social;
using SA.CrossPlatform.App;
using SA.CrossPlatform.Notifications;
using SA.CrossPlatform.Social;
using SA.Foundation.Templates;
using SA.Foundation.Utility;
using SA.iOS.UserNotifications;
using UnityEngine;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Assets.LorriTra.Addons.Scripts.Services.Misc
{
    public class MiscTP: ThirdPartyService<ThirdPartyActor>
    {
        /// <summary>
        /// Read once in the constructor and used only by TestShare, for the club name and flag
        /// emoji.
        /// </summary>
        private Assets.Scripts.Game.Data.GameSaves.GlobalGSH m_Globaldata;
        public MiscTP(ThirdPartyContext context) : base(context)
        {
            m_Globaldata = GameSave.GetGSH<Assets.Scripts.Game.Data.GameSaves.GlobalGSH>();
        }

        /// <summary>
        /// Shares the given content, or a random configured message when content is empty, with a
        /// screenshot attached. For the default message, m_ActiveClubsHandlers must hold at least
        /// one entry, because entry 0 feeds Translate. The screenshot and the dialog both answer
        /// through callbacks, so the method returns before sharing starts. onShareComplete runs
        /// once the dialog reports, on success or failure.
        /// </summary>
        public void TestShare(Action onShareComplete = null, string content = "")
        {
            UM_iNativeSharingClient sharing_client = UM_SocialService.SharingClient;
            UM_ShareDialogBuilder builder = new UM_ShareDialogBuilder();

            Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals.ShareMessageSubCH cH = Config.GetCH<Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals.ServiceGlobalsCH>().GetRandomShareMessage();
            builder.SetText(string.IsNullOrEmpty(content) ? cH.MessageContent.Translate(m_Globaldata.m_ActiveClubsHandlers[0].ClubName, m_Globaldata.m_ActiveClubsHandlers[0].CountryFlagEmoji) : content); 
			
            SA_ScreenUtil.TakeScreenshot((screenshot) => {
                builder.AddImage(screenshot);
                sharing_client.SystemSharingDialog(builder, (result) => {
                    if (result.IsSucceeded)
                    {
                        UnityEngine.Debug.Log("Sharing started ");
                    }
                    else
                    {
                        UnityEngine.Debug.Log("Failed to share: " + result.Error.FullMessage);
                    }

                    onShareComplete?.Invoke();
                });
            });
        }

        /// <summary>
        /// Builds a market URI from the application identifier and opens it with a VIEW intent
        /// through a proxy activity. The proxy is finished in the result callback, whatever the
        /// result code is.
        /// </summary>
        public void ShowAppRating()
        {
            string deeplink = Application.identifier;
            Uri deeplinkURl = new Uri("market://details?id=" + deeplink);
            AN_Intent intent = new AN_Intent("android.intent.action.VIEW", deeplinkURl);

            var proxy = new AN_ProxyActivity();

            proxy.StartActivityForResult(intent, result => {
                Debug.Log("AppRating: Activity Result: " + result.ResultCode);
                proxy.Finish();
            });
        }

        /// <summary>
        /// Android-only share with a fixed title. The message's MessageContent is used raw, without
        /// Translate, and the composer is built only after the screenshot arrives.
        /// </summary>
        public void TestNativeShare()
        {
            Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals.ShareMessageSubCH message = Config.GetCH<Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals.ServiceGlobalsCH>().GetRandomShareMessage();

            SA_ScreenUtil.TakeScreenshot((screenshot) => {

                AN_ShareComposer composer = new AN_ShareComposer();
                composer.SetTitle("Android Native Share Example ... https://studio.example");
                composer.SetText(message.MessageContent);
                composer.AddImage(screenshot);

                composer.Share(() => {
                    Debug.Log("Sharing flow is finished, User has retured to the app");
                });
            });
        }

        /// <summary>
        /// Static, so every instance and every scheduling method draws from it. Because it is
        /// incremented before use, the first id handed out is 2.
        /// </summary>
        private static int m_CurrentNotifId = 1;
        /// <summary>
        /// Returns the new id at once, before the plugin reports; onScheduled later receives true
        /// or false. When MustRemoveSpecialCharacters is true, only the body goes through
        /// RemoveNonBMPCharacters, not the title. The title is set only when it is non-empty.
        /// </summary>
        public int ScheduleNotification(string notifContent, long delay = 10, string title = null, Action<bool> onScheduled = null)
        {
            m_CurrentNotifId++;

            if (MustRemoveSpecialCharacters() == true)
            {
                notifContent = notifContent.RemoveNonBMPCharacters();
            }

            UM_iNotificationsClient client = UM_NotificationCenter.Client;
            UM_Notification notification = new UM_Notification();
            if (string.IsNullOrEmpty(title) == false) notification.SetTitle(title);
            notification.SetBody(notifContent);

            var trigger = new UM_TimeIntervalNotificationTrigger(delay);
            UM_NotificationRequest request = new UM_NotificationRequest(m_CurrentNotifId, notification, trigger);
            client.AddNotificationRequest(request, (result) => {
                if (!result.IsSucceeded) {
                    Debug.LogWarning(result.Error.FullMessage);
                }

                onScheduled?.Invoke(result.IsSucceeded);
            });

            return m_CurrentNotifId;
        }

        //-------------------------------------------------
        // NOTIFICATIONS
        //-------------------------------------------------
        //cached value
        private AN_BuildVersion m_ANBuildVersion;

        /// <summary>
        /// Caches AN_Build.VERSION on first read. If that value is null, nothing is cached, and the
        /// next read queries it again.
        /// </summary>
        public AN_BuildVersion ANBuildVersion
        {
            get
            {
                if (m_ANBuildVersion == null)
                {
                    m_ANBuildVersion = AN_Build.VERSION;
                }

                return m_ANBuildVersion;
            }
        }

        /// <summary>
        /// True only when a version is known and SDK_INT is 22 or lower. A null version means no
        /// characters are stripped.
        /// </summary>
        private bool MustRemoveSpecialCharacters()
        {
            return (ANBuildVersion != null && ANBuildVersion.SDK_INT <= 22);
        }

        /// <summary>
        /// Unlike ScheduleNotification, it sets the title even when null, strips no characters,
        /// returns no id and only logs the outcome.
        /// </summary>
        public void ScheduleNotification3(string notifContent, long delay = 10L, string title = null)
        {
            m_CurrentNotifId++;

            UM_iNotificationsClient client = UM_NotificationCenter.Client;
            UM_Notification notification = new UM_Notification();
            notification.SetTitle(title);
            notification.SetBody(notifContent);

            var trigger = new UM_TimeIntervalNotificationTrigger(delay);
            UM_NotificationRequest request = new UM_NotificationRequest(m_CurrentNotifId, notification, trigger);
            client.AddNotificationRequest(request, (result) => {
                if (result.IsSucceeded)
                {
                    Debug.LogWarning("Scheduled notif successfully");
                }
                else
                {
                    Debug.LogWarning(result.Error.FullMessage);
                }
            });
        }

        /// <summary>
        /// Schedules through the Android notification manager directly, with fixed text prefixes
        /// and title. The alarm fires at delay plus 3 seconds, so the default 10 gives 13. The SDK
        /// check here reads AN_Build.VERSION itself, not the cached property.
        /// </summary>
        public void ScheduleNotification2(string notifContent, long delay = 10)
        {
            if (AN_Build.VERSION.SDK_INT <= 22)
            {
                Debug.LogError("Android 5.0 or less detected");
                notifContent = notifContent.RemoveNonBMPCharacters();
            }

            m_CurrentNotifId++;



            var builder = new AN_NotificationCompat.Builder();

            builder.SetContentText("BigPictureStyle: " + notifContent);
            builder.SetContentTitle("BigPictureStyle title");
            builder.SetDefaults(-1);
            
            var trigger = new AN_AlarmNotificationTrigger();
            trigger.SetDate(TimeSpan.FromSeconds(delay + 3));
            AN_NotificationManager.Schedule(new AN_NotificationRequest(m_CurrentNotifId, builder, trigger));
        }

        /// <summary>
        /// Copies only the sprite's textureRect out of its source texture into a new texture of the
        /// sprite's own size. A sprite must exist at Test/test_icon_ followed by the id under
        /// Resources.
        /// </summary>
        Texture2D CustomIcon(int id)
        {
            Sprite sprite = Resources.Load<Sprite>("Test/test_icon_" + id);
            var texture = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);

            Color[] pix = sprite.texture.GetPixels((int)sprite.textureRect.x, (int)sprite.textureRect.y, (int)sprite.textureRect.width, (int)sprite.textureRect.height);
            texture.SetPixels(pix);
            texture.Apply();
            return texture;
        }

        public void RemoveNotifs()
        {
            UM_iNotificationsClient client = UM_NotificationCenter.Client;
            // Clears notifications already shown as well as those still pending, including any
            // scheduled by the methods above.
            client.RemoveAllDeliveredNotifications();
            client.RemoveAllPendingNotifications();
        }

        public void ShowNative(Action<SA_Result> callback)
        {
            // Requests alert and sound permission and passes the result to the callback unchanged.
            ISN_UNUserNotificationCenter.RequestAuthorization(ISN_UNAuthorizationOptions.Alert | ISN_UNAuthorizationOptions.Sound, (result) => {
                callback(result);
            });
        }

        public void ShareEmail(string subject, string content, string emailAdress)
        {
            UM_iNativeSharingClient sharing_client = UM_SocialService.SharingClient;
            UM_EmailDialogBuilder b = new UM_EmailDialogBuilder();
            b.SetSubject(subject);
            b.SetText(content);
            b.AddRecipient(emailAdress);
            
            // The mail dialog result is only logged; the caller gets no callback.
            sharing_client.ShowSendMailDialog(b, result => {
                if (result.IsSucceeded) {
                    Debug.Log("Sharing started ");
                } else {
                    Debug.Log("Failed to share: " + result.Error.FullMessage);
                }
            });
        }

        private string m_BuildVersion;

        /// <summary>
        /// Built once as "v" followed by the build info version, then cached. An empty cached value
        /// counts as unset and is rebuilt.
        /// </summary>
        public string BuildVersion
        {
            get
            {
                if (m_BuildVersion == null || m_BuildVersion == "")
                {
                    UM_iBuildInfo buildInfo = UM_Build.Info;
                    m_BuildVersion = "v" + buildInfo.Version;
                }

                return m_BuildVersion;
            }
        }
    }
}
