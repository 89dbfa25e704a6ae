/*
 * Runs the startup loading screen. When the view is ready it builds the loading config, hooks
 * quote loading to localization start-up, runs the execution process under an "Initialization"
 * sub-report and forwards its progress to the bar. On success it sets progress to 1, may open the
 * GDPR popup and fires the app-launch popup event. Once the bar visibly reaches the end,
 * OnViewReachEnd opens the sound manager, reports analytics, completes the outer report and closes
 * after 400 ms. On failure the outer report completes with an Initialization error; the
 * constructor-started stopwatch times the load in both cases.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.ViewControllers.Sounds;
using Assets.LorriTra.Core.Scripts.Loadings;
using Assets.LorriTra.Core.Scripts.Localization;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameConfigurations.Loading;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.Game.ViewController.Popups.GDPR;
using Debug = UnityEngine.Debug;

namespace Assets.LorriTra.Addons.Scripts.ViewControllers.PreLoad
{
    public class PreLoadController : InstantViewController<PreLoadView>
    {
        private AsyncProcessReport        m_Report;
        private ExecutionProcessHandler   m_ExecutionProcess;
        private Stopwatch                 m_LoadingTimer;
        private List<LoadingQuotesSubCH>  m_Quotes;

        public PreLoadController(ExecutionProcessHandler process, AsyncProcessReport report)
        {
            m_Report           = report;
            m_ExecutionProcess = process;
            // Shown in the main scene on the layer that covers every other route.
            ViewID             = "PreLoad";
            SceneSwitch        = RouteScene.MainScene;
            RouteLayerType     = Route.CoverAll;
            m_LoadingTimer     = new Stopwatch();
            m_LoadingTimer.Start();
        }
        
        public override void OnViewReady()
        {
            LoadingCH loading = Config.GetCH<LoadingCH>();
            loading.BuildSubHandlers();

            // Quotes need translated text, so they are loaded only when localization reports it is
            // initialized; Destroy removes this handler.
            Config.GetCH<LocalizationCH>().OnLocalizationInitialized += LoadQuotes;

            // Launch game in preload controller in order to have fail/success closures fine
            base.OnViewReady();

            // Success and failure of this sub-report drive OnExecutionComplete and
            // OnExecutionFail.
            AsyncProcessReport subReport = m_Report.AddProcess("Initialization");
            subReport.onCompleteOK    += OnExecutionComplete;
            subReport.onCompleteError += OnExecutionFail;

            m_View.OnProgressReachEnd += OnViewReachEnd;

            m_ExecutionProcess.OnExecutionProgress += f =>
                                                      {
                                                          m_View.LoadProgress = f;
                                                      };

            m_ExecutionProcess.ExecuteProcess(subReport);
        }

        private void OnExecutionComplete(AsyncProcessReport report)
        {
            // A target of 1 lets the view ease the bar to full, which in turn raises
            // OnProgressReachEnd.
            m_View.LoadProgress = 1;

            GDPRController.PopupState firstLaunch = GDPRController.PopupState.FirstLaunch;
            if (Mediators.GetMC<UserManagementMC>().MustShowGDPRPopup(firstLaunch))
            {
                GoTo(new GDPRController(firstLaunch));
            }

            // Start service popups here
            Mediators.GetMC<ServicesMC>().SendEvent(ServicesMC.PopupEvent.AppLaunch);
        }

        /// <summary>
        /// Success finish, triggered by the view rather than by the process, so analytics and the
        /// outer report wait for the bar to visibly fill.
        /// </summary>
        private async void OnViewReachEnd()
        {
            GoTo(new SoundManagerController());
            Services.Get<AnalyticsTP>().EventInitialLoadingFinished(GetLoadingTime(), "SUCCESS");

            m_Report.CompleteProcess(ErrorTypes.OK);
        
            // Wait smt so that the last animation can end before closing
            await System.Threading.Tasks.Task.Delay(400);
            Close(this, false);
        }

        /// <summary>
        /// Completes the outer report with ErrorTypes.Initialization and sends the sub-report
        /// details as the analytics status in place of "SUCCESS".
        /// </summary>
        private void OnExecutionFail(AsyncProcessReport report)
        {
            Debug.Log(report.GetDetails());
            m_Report.CompleteProcess(ErrorTypes.Initialization);
            Services.Get<AnalyticsTP>().EventInitialLoadingFinished(GetLoadingTime(), report.GetDetails());
        }

        /// <summary>
        /// Stops the stopwatch and returns elapsed whole milliseconds, or -1 without a stopwatch;
        /// later calls return the same figure because the clock stays stopped.
        /// </summary>
        private int GetLoadingTime()
        {
            if (m_LoadingTimer == null) return -1;

            m_LoadingTimer?.Stop();
            return (int) m_LoadingTimer.Elapsed.TotalMilliseconds;
        }


        /// <summary>
        /// Picks the quote set for new or returning users from the save state. The rotation starts
        /// only with at least one quote, since a null list makes the comparison false.
        /// </summary>
        public void LoadQuotes()
        {
            bool isNewUser     = GameSave.GetGSH<LocalUserGSH>().State == GameSaveStateType.NewUser;
            m_Quotes           = Config.GetCH<LoadingCH>().MakeQuotesArray(isNewUser);

            if(m_Quotes?.Count >= 1)
            {
                m_View.ListQuotes = m_Quotes;
                m_View.StartCoroutineQuote(isNewUser, 0.0f);
            }
        }

        public override void Destroy()
        {
            Config.GetCH<LocalizationCH>().OnLocalizationInitialized -= LoadQuotes;
            base.Destroy();
        }
    }
}
