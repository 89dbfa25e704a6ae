/*
 * Starts the Firebase SDK and signs the device in anonymously, then keeps the resulting ID token
 * for other services to use. Initialize first waits, with a time limit, for Firebase to check and
 * fix its native dependencies. Only when they are available does it pass the same report to
 * InitFirebaseAuth, which signs in, fetches a token and completes the report. Each wait races the
 * SDK task against a Task.Delay, so a stalled call ends the process with a timeout error instead
 * of hanging. CurrentUserToken stays unset until the whole sign-in succeeds, and
 * GameDataFirebaseTPA reads it to authorise its Firestore requests.
 */
using UnityEngine;

using System;
using System.Threading.Tasks;

using Firebase;
using Firebase.Auth;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;

namespace Assets.LorriTra.Addons.Scripts.Services.FireBase
{
    public class FirebaseTP : ThirdPartyService
    {
        /// <summary>
        /// Starts as not available, so the first Initialize always runs the dependency check. It is
        /// set from the check's result before sign-in begins, so it tracks dependency resolution
        /// only, not whether sign-in succeeded.
        /// </summary>
        public DependencyStatus FirebaseDependencyStatus { get; private set; } = DependencyStatus.UnavilableMissing;
        /// <summary>
        /// Milliseconds handed to Task.Delay, so 20000 gives the dependency check 20 seconds.
        /// </summary>
        private int m_TimeoutFirebaseInit = 20000;
        /// <summary>
        /// Milliseconds, applied separately to the sign-in and to the token fetch, so a successful
        /// chain can wait up to 15 + 15 = 30 seconds.
        /// </summary>
        private int m_TimeoutFirebaseLogin = 15000;
        public FirebaseTP(ThirdPartyContext context) : base(context) { }

        /// <summary>
        /// Set only when a token fetch succeeds. GameDataFirebaseTPA sends it as a bearer token and
        /// treats null or empty as not signed in.
        /// </summary>
        public string CurrentUserToken { get; private set; }

        /// <summary>
        /// The method is async void, so callers learn the outcome only through the report, never
        /// through an awaited task or a propagated exception.
        /// </summary>
        public async void Initialize(AsyncProcessReport report)
        {
            if (FirebaseDependencyStatus == Firebase.DependencyStatus.Available)
            {
                Debug.LogWarning("Firebase: Initialize> Already initialized.");
                report.CompleteProcess(ErrorTypes.OK);
                return;
            }

            try
            {
                Task<DependencyStatus> task = FirebaseApp.CheckAndFixDependenciesAsync();
                // WhenAny returns whichever task ends first. Comparing that with the SDK task
                // tells whether the check finished within the limit, and task.Result is read only
                // in that case, so it does not block here.
                if (await Task.WhenAny(task, Task.Delay(m_TimeoutFirebaseInit)) == task)
                {
                    FirebaseDependencyStatus = task.Result;
                    if (FirebaseDependencyStatus == DependencyStatus.Available)
                    {
                        // On this path, completing the report is handed over to InitFirebaseAuth
                        // and is not done in this method.
                        InitFirebaseAuth(report);
                    }
                    else
                    {
                        report.CompleteProcess(ErrorTypes.FirebaseError);
                        Debug.LogError("Could not resolve all Firebase dependencies: " + FirebaseDependencyStatus);
                    }
                } else
                {
                    report.CompleteProcess(ErrorTypes.FirebaseTimeout);
                    Debug.LogError("Timeout when initializign Firebase");
                }
            }
            catch(Exception exception)
            {
                report.CompleteProcess(ErrorTypes.FirebaseError);
                Debug.LogException(exception);
            }
        }

        private async void InitFirebaseAuth(AsyncProcessReport report)
        {
            // Stays Unknow if an exception reaches the catch below, and that is the value the
            // report then receives.
            ErrorTypes errorType = ErrorTypes.Unknow;
            FirebaseAuth auth = FirebaseAuth.DefaultInstance;

            try
            {
                Task<FirebaseUser> task = auth.SignInAnonymouslyAsync();
                if (await Task.WhenAny(task, Task.Delay(m_TimeoutFirebaseLogin)) == task)
                {
                    if (task.IsCanceled)
                    {
                        Debug.LogError("Firebase Auth: SignInAnonymouslyAsync was canceled.");
                        errorType = ErrorTypes.FirebaseAuthError;
                    }
                    else if (task.IsFaulted)
                    {
                        // Note that this method is an asynchronous call. So even if you just created a new anonymous user account,
                        // you may get an error telling you that the user doesn't already have an account if the platform hasn't saved
                        // the user account to disk yet.
                        Debug.LogError("Firebase Auth: SignInAnonymouslyAsync encountered an error: " + task.Exception);
                        errorType = ErrorTypes.FirebaseAuthError;
                    }
                    else
                    {
                        var user = task.Result;
                        // Logs the user only in development builds and the editor.
                        if (Debug.isDebugBuild || UnityEngine.Application.isEditor)
                        {
                            Debug.LogFormat("<color=purple>[Firebase]</color> User signed in successfully: {0} ({1})", user.DisplayName, user.UserId);
                        }

                        //Setup BackendRequest
                        FirebaseUser firebaseUser = auth.CurrentUser;
                        // Passing true forces a fresh token from the server instead of a cached
                        // one. This wait has its own 15 second limit, separate from the sign-in
                        // wait.
                        Task<string> tokenTask = firebaseUser.TokenAsync(true);
                        if(await Task.WhenAny(tokenTask, Task.Delay(m_TimeoutFirebaseLogin)) == tokenTask)
                        {
                            if (tokenTask.IsCanceled)
                            {
                                Debug.LogError("Firebase Auth: TokenAsync was canceled.");
                                errorType = ErrorTypes.FirebaseAuthError;
                            }
                            else if (tokenTask.IsFaulted)
                            {
                                Debug.LogError("Firebase Auth: TokenAsync encountered an error: " + tokenTask.Exception);
                                errorType = ErrorTypes.FirebaseAuthError;
                            } else
                            {
                                CurrentUserToken = tokenTask.Result;
                                errorType = ErrorTypes.OK;
                            }
                        }
                        else
                        {
                            Debug.LogError("Firebase Auth: Timeout while fetching user token.");
                            errorType = ErrorTypes.FirebaseTimeout;
                        }                        
                    }
                }
                else
                {
                    Debug.LogError("Firebase Auth: Timeout while signing in.");
                    errorType = ErrorTypes.FirebaseTimeout;
                }
            }
            catch (Exception exception)
            {
                Debug.LogError("An exception occured while trying to sign in to Firebase: " + exception.ToString());
            }

            // Every branch above only sets errorType, and the report is completed once here,
            // whatever happened.
            report.CompleteProcess(errorType);
        }

        public override void Destroy()
        {
        }
    }
}
