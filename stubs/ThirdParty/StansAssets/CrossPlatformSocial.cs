// Stand-in for Stan's Assets Ultimate Mobile social sharing (system share sheet and e-mail dialog the game calls).
// Not Stan's Assets' code. Every dialog shown is kept in UM_SocialService's lists (for tests), logged,
// and answered with success on the main thread.
using System;
using System.Collections.Generic;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.CrossPlatform.Social
{
    public static class UM_SocialService
    {
        public static UM_iNativeSharingClient SharingClient { get; } = new UM_iNativeSharingClient();

        /// <summary>Every share sheet shown, oldest first.</summary>
        public static List<UM_ShareDialogBuilder> ShownShareDialogs { get; } = new List<UM_ShareDialogBuilder>();

        /// <summary>Every e-mail dialog shown, oldest first.</summary>
        public static List<UM_EmailDialogBuilder> ShownMailDialogs { get; } = new List<UM_EmailDialogBuilder>();
    }

    public sealed class UM_iNativeSharingClient
    {
        internal UM_iNativeSharingClient() { }

        public void SystemSharingDialog(UM_ShareDialogBuilder builder, Action<SA_Result> callback)
        {
            UM_SocialService.ShownShareDialogs.Add(builder);
            Debug.Log("[Stan's Assets] share sheet: \"" + builder.Text + "\" with " + builder.Images.Count + " image(s)");
            SA.Foundation.StandInMainThread.Post(() => callback?.Invoke(new SA_Result()));
        }

        public void ShowSendMailDialog(UM_EmailDialogBuilder builder, Action<SA_Result> callback)
        {
            UM_SocialService.ShownMailDialogs.Add(builder);
            Debug.Log("[Stan's Assets] e-mail dialog to " + string.Join(", ", builder.Recipients) + ": \"" + builder.Subject + "\"");
            SA.Foundation.StandInMainThread.Post(() => callback?.Invoke(new SA_Result()));
        }
    }

    public sealed class UM_ShareDialogBuilder
    {
        public string Text { get; private set; } = "";
        public List<Texture2D> Images { get; } = new List<Texture2D>();

        public void SetText(string text) => Text = text ?? "";

        public void AddImage(Texture2D image) => Images.Add(image);
    }

    public sealed class UM_EmailDialogBuilder
    {
        public string Subject { get; private set; } = "";
        public string Text { get; private set; } = "";
        public List<string> Recipients { get; } = new List<string>();

        public void SetSubject(string subject) => Subject = subject ?? "";

        public void SetText(string text) => Text = text ?? "";

        public void AddRecipient(string email) => Recipients.Add(email);
    }
}
