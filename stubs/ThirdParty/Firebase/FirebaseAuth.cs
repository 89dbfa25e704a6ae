// Stand-in for the Firebase Unity SDK's Auth part (anonymous sign-in and ID token, pre-SDK-11 shapes). Not Firebase's code.
// Sign-in makes a local user with a generated id; its token is built from that id and the issue time.
using System;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public sealed class FirebaseAuth
    {
        private static FirebaseAuth s_DefaultInstance;

        public static FirebaseAuth DefaultInstance => s_DefaultInstance ?? (s_DefaultInstance = new FirebaseAuth());

        private FirebaseAuth() { }

        public FirebaseUser CurrentUser { get; private set; }

        /// <summary>Signs in as an anonymous local user; a user already signed in stays the same.</summary>
        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            if (CurrentUser == null)
            {
                CurrentUser = new FirebaseUser(Guid.NewGuid().ToString("N"));
                Debug.Log("[Firebase Auth] anonymous user created: " + CurrentUser.UserId);
            }
            else
            {
                Debug.Log("[Firebase Auth] anonymous user signed in again: " + CurrentUser.UserId);
            }
            return Task.FromResult(CurrentUser);
        }
    }

    public sealed class FirebaseUser
    {
        private string m_Token;

        internal FirebaseUser(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; }

        /// <summary>Anonymous users have no display name.</summary>
        public string DisplayName => "";

        /// <summary>Returns the user's token, issuing a new one when asked to refresh or when there is none yet.</summary>
        public Task<string> TokenAsync(bool forceRefresh)
        {
            if (forceRefresh || m_Token == null)
            {
                long issuedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                string payload = "{\"user_id\":\"" + UserId + "\",\"iat\":" + issuedAt + ",\"provider\":\"anonymous\"}";
                m_Token = "standin." + Convert.ToBase64String(Encoding.UTF8.GetBytes(payload)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                Debug.Log("[Firebase Auth] token issued for " + UserId);
            }
            return Task.FromResult(m_Token);
        }
    }
}
