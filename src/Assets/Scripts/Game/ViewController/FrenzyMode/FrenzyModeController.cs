/*
 * Runs a timed bonus round on top of the home playground. Before opening, it precomputes a full
 * schedule of icon spawns from config and randomness: arrival time, target card, lifespan, income,
 * sprite, text and angle. It hands that schedule to the view. Once the view is ready it applies
 * boost factors to the club save, moves the home playground into the view and subscribes to view
 * events. Collected amounts accumulate in the save's chest total. At the end the playground goes
 * back to its container, the boosts reset to 1, a recap screen opens, and its multiplier is
 * applied before the chest is collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.Game.ViewController.FrenzyMode.sub;
using Assets.Scripts.Game.ViewController.Player.Card;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.ViewController.FrenzyMode
{
    [OpenOnce]
    public class FrenzyModeController : InstantViewController<FrenzyModeView>
    {
        /// <summary>
        /// Club save handler that this controller mutates: boost factors while the round runs, and
        /// the chest total as icons are collected and multiplied.
        /// </summary>
        private ClubSubGSH m_ClubGSH;
        private GlobalGSH m_GlobalGSH;

        private FrenzyModeParamsPerDistribSubCH m_ConfigFrenzyModeParams;
        private List<IconsParamsSubCH> m_IconsParamsCH;

        /// <summary>
        /// Borrowed from the home screen: OnViewReady reparents it into the view, and EndFrenzyMode
        /// puts it back under m_HomePlayGroundContainer.
        /// </summary>
        private readonly GameObject m_HomePlayGround;
        private readonly GameObject m_HomePlayGroundContainer;
        private List<PlayerCardSubView> m_PlayerCardsView;
        private List<PlayerCardSubController> m_PlayerCardsControllers;

        private FtueCH m_FtueConfig;
        private FrenzyModeCH m_ConfigFrenzy;

        /// <summary>
        /// Invoked once from EndFrenzyMode with the same params this controller was built with.
        /// </summary>
        private Action<FrenzyModeParamsPerDistribSubCH> OnFrenzyModeClose;

        public FrenzyModeController
        (
            ClubSubGSH clubHandler,
            FrenzyModeParamsPerDistribSubCH configFrenzyModeParams,
            List<PlayerCardSubController> playerCardsControllers,
            GameObject playGround,
            GameObject playGroundContainer,
            Action<FrenzyModeParamsPerDistribSubCH> onFrenzyModeClose
        )
        {
            ViewID = "FrenzyMode";
            RouteLayerType = Route.Main;

            m_ClubGSH = clubHandler;
            m_ConfigFrenzyModeParams = configFrenzyModeParams;
            OnFrenzyModeClose = onFrenzyModeClose;

            m_HomePlayGroundContainer = playGroundContainer;
            m_HomePlayGround = playGround;
            m_PlayerCardsControllers = playerCardsControllers;
        }

        /// <summary>
        /// Runs before the view opens but needs m_View to exist, since it writes flags and the
        /// spawn schedule straight into it. It does no waiting: it completes the report with OK and
        /// ends on the first iteration.
        /// </summary>
        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            m_ConfigFrenzy = Config.GetCH<FrenzyModeCH>();
            m_IconsParamsCH = m_ConfigFrenzy.m_IconsParamsHandlers;

            m_FtueConfig = Config.GetCH<FtueCH>();
            m_GlobalGSH = GameSave.GetGSH<GlobalGSH>();

            m_View.m_PlayerCardsControllers = m_PlayerCardsControllers;
            m_View.m_IsFTUECompleted = m_GlobalGSH.Ftue.GetFtueCheck(FtueCheckTypes.FrenzyMode).IsCompleted;
            m_View.m_IsBusinessEvent = (SpecialCollectionEvent)m_ConfigFrenzyModeParams.EventTypeID == SpecialCollectionEvent.Business;

            // The "don't show again" toggle appears only after the tutorial has been shown the
            // configured number of times; with NbTimesToShowCheckbox 2, the first two showings
            // have no toggle and the third has one.
            m_View.m_IsDontShowAgainToogleAvailable = m_GlobalGSH.UserInfos.NbFrenzyTutorialShown >= m_FtueConfig.NbTimesToShowCheckbox;

            Services.Get<AnalyticsTP>().FrenzyModeStarted(m_ConfigFrenzyModeParams.FrenzyModeConfigID);

            // Fill the spawning icons possibilities
            List<int> IDsPlayerNotFtue = new List<int>{};
            // Only cards whose data is not flagged as FTUE players are spawn targets; their count
            // also scales spawn delays in GetNextSpawnTime.
            for (int i = 0; i < m_PlayerCardsControllers.Count; i++)
            {
                if (!m_PlayerCardsControllers[i].Data.IsFtuePlayer)
                {
                    IDsPlayerNotFtue.Add(i);
                }
            }

            // Set the theme animation
            GameObject themeParticle =
                GameObject.Instantiate
                (
                    m_ConfigFrenzyModeParams.FXAudioThemeAsset,
                    m_View.m_ThemeContainer,
                    false
                );
            m_View.m_ThemeAnimator = themeParticle.GetComponent<Animator>();

            // Generate the Frenzy Appearance
            m_View.m_Appearance.m_FrenzyModeID = m_ConfigFrenzyModeParams.FrenzyModeConfigID;
            m_View.m_Appearance.m_HasToTapAtEnd = m_ConfigFrenzyModeParams.HasToTapToEnd;
            // The random duration is cast to long, so any fractional part is dropped before the
            // schedule is built against it.
            m_View.m_Appearance.m_FrenzyModeDuration = (long)UnityEngine.Random.Range(m_ConfigFrenzyModeParams.MinEffectDuration, m_ConfigFrenzyModeParams.MaxEffectDuration);
            m_View.m_Appearance.m_ChestAsset = m_ConfigFrenzyModeParams.ChestAsset;
            m_View.m_Appearance.m_IntroductionTitleText = m_ConfigFrenzyModeParams.StartTitle;
            m_View.m_Appearance.m_IntroductionSubTitleText = m_ConfigFrenzyModeParams.StartSubTitle;
            m_View.m_Appearance.m_StartText = m_ConfigFrenzyModeParams.StartBannerText;
            m_View.m_Appearance.m_FinishText = m_ConfigFrenzyModeParams.FinishBannerText;

            m_View.m_Appearance.m_IconsAppearances = new List<FrenzyIconAppearance>();
            // System.Random is used only to pick the target card; every other random value comes
            // from UnityEngine.Random.
            System.Random rand = new System.Random();
            var currentTimeInFrenzy = 0f;
            // Each pass advances time by one spawn delay. An icon whose arrival falls after
            // duration minus 1 is discarded and the loop ends, so nothing arrives in the last
            // second; with duration 20, an arrival at 19.2 stops generation, while 19.0 is kept.
            while (currentTimeInFrenzy < m_View.m_Appearance.m_FrenzyModeDuration) {
                FrenzyIconAppearance newIconAppearance = new FrenzyIconAppearance();

                currentTimeInFrenzy += GetNextSpawnTime(currentTimeInFrenzy, IDsPlayerNotFtue.Count);
                if (currentTimeInFrenzy > m_View.m_Appearance.m_FrenzyModeDuration - 1) {
                    break;
                }

                newIconAppearance.m_ArrivalTime = currentTimeInFrenzy;
                // Uniform pick among the non-FTUE card indices collected above.
                newIconAppearance.m_PlayerCardAssociated = m_PlayerCardsControllers[IDsPlayerNotFtue[rand.Next(0, IDsPlayerNotFtue.Count)]];

                var randomIconRepresentation = GetIconAssetToSpawn(newIconAppearance.m_PlayerCardAssociated);
                newIconAppearance.m_LifeDuration = Random.Range(randomIconRepresentation.Item1.MinIconLifespan, randomIconRepresentation.Item1.MaxIconLifespan);
                // Income is the card's revenue scaled by a random factor from the chosen icon
                // params, rounded up; for example, factor 1.5 and revenue 7 give 10.5, stored as
                // 11.
                newIconAppearance.m_IncomeValue = Math.Ceiling(Random.Range(randomIconRepresentation.Item1.MinIncomeFactor, randomIconRepresentation.Item1.MaxIncomeFactor) * newIconAppearance.m_PlayerCardAssociated.m_PlayerRevenue);
                newIconAppearance.m_IncomeValueText = "+" + Mediators.GetMC<RevenueGenerationMC>().GetDisplayForm(newIconAppearance.m_IncomeValue);
                newIconAppearance.m_IconAsset = randomIconRepresentation.Item2;
                newIconAppearance.m_TextToPrint = randomIconRepresentation.Item3;
                newIconAppearance.m_ChanceToPrintText = m_ConfigFrenzyModeParams.ChanceToPrintText;
                newIconAppearance.m_TimeBetweenTwoTextPrinting = m_ConfigFrenzyModeParams.TimeBetweenTwoPrintingInSameCard;
                newIconAppearance.m_ChanceToPrintCollectedAmountText = m_ConfigFrenzyModeParams.ChanceToPrintAmountText;
                newIconAppearance.m_TimeBetweenTwoCollectedAmountTextPrinting = m_ConfigFrenzyModeParams.TimeBetweenTwoCollectPrintingInSameCard;
                newIconAppearance.m_Angle = Random.Range(m_ConfigFrenzyModeParams.GenerationAngleMin, m_ConfigFrenzyModeParams.GenerationAngleMax);

                m_View.m_Appearance.m_IconsAppearances.Add(newIconAppearance);
            }

            var previousIconTime = 0f;
            var globalDelay = 0f;
            foreach (var iconApparition in m_View.m_Appearance.m_IconsAppearances)
            {
                globalDelay += iconApparition.m_ArrivalTime - previousIconTime;
                previousIconTime = iconApparition.m_ArrivalTime;
            }

            preLoadReport.CompleteProcess(ErrorTypes.OK);
            yield break;
        }
        /// <summary>
        /// Delays come from a config table with one entry per 10% of progress. The method blends
        /// the entries at the floor and ceiling of the current bucket, picks a random value between
        /// the blended min and max, and divides it by a factor for the number of real players.
        /// Example: duration 50 and time 12 give 24%, buckets 2 and 3, blend 0.4; entries {1,2} and
        /// {0.5,1} give a range of 0.8 to 1.6.
        /// </summary>
        private float GetNextSpawnTime(float currentTime, int nbRealPlayers)
        {
            float progressInFrenzyInPercent = currentTime * 100 / m_View.m_Appearance.m_FrenzyModeDuration;
            // The integer multiply and divide by 10 cancel, leaving the bucket index
            // floor(progress/10); the next line gives the ceiling.
            var lowerBoundConfigID = Mathf.FloorToInt(progressInFrenzyInPercent / 10) * 10 / 10;
            var upperBoundConfigID = Mathf.CeilToInt(progressInFrenzyInPercent / 10) * 10 / 10;

            // Math.Min clamps both indices to the last table entry, so near or at 100% progress
            // both bounds may read the same entry.
            DelayBeforeNextSpawn lowerBoundDelay = m_ConfigFrenzyModeParams.DelaysBeforeNextSpawn[Mathf.Min(m_ConfigFrenzyModeParams.DelaysBeforeNextSpawn.Length - 1, lowerBoundConfigID)];
            DelayBeforeNextSpawn upperBoundDelay = m_ConfigFrenzyModeParams.DelaysBeforeNextSpawn[Mathf.Min(m_ConfigFrenzyModeParams.DelaysBeforeNextSpawn.Length - 1, upperBoundConfigID)]; ;

            // Fraction of the way through the lower bucket; at an exact multiple of 10 the two
            // indices are equal and the factor is 0.
            float lerpFactor = (progressInFrenzyInPercent - lowerBoundConfigID * 10f) / 10f;
            float minDelay = Mathf.Lerp(lowerBoundDelay.m_Min, upperBoundDelay.m_Min, lerpFactor);
            float maxDelay = Mathf.Lerp(lowerBoundDelay.m_Max, upperBoundDelay.m_Max, lerpFactor);

            return Random.Range(minDelay, maxDelay) / m_ConfigFrenzyModeParams.GetGenerationTimeFactor(nbRealPlayers);
        }
        private Tuple<IconsParamsSubCH, Sprite, string> GetIconAssetToSpawn(PlayerCardSubController playerCardAssociated)
        {
            // Picks one icon params entry through Rand, using each entry's weight in the column
            // selected by IconGenerationConfigID.
            IconsParamsSubCH randomIconHandler = m_IconsParamsCH.Rand(iconParam => iconParam.Weights[m_ConfigFrenzyModeParams.IconGenerationConfigID]);
            if (randomIconHandler.HasSubConfigLinked)
            {
                // The card position is bucketed by tens (position 37 reads index 3 of
                // PositionsWeight) to pick a sub-icon weighted for that position.
                var playerPosition = Mathf.FloorToInt(playerCardAssociated.m_PlayerPosition / 10);
                IconsWeightPerPositionSubCH randomSubIconHandler = m_ConfigFrenzy.m_IconsWeightPerPositionHandlers.Rand(iconsWeights => iconsWeights.PositionsWeight[playerPosition]);
                // With a linked sub-config, only the sprite and text come from the sub entry;
                // lifespan and income ranges still come from the main entry.
                return new Tuple<IconsParamsSubCH, Sprite, string>(randomIconHandler, randomSubIconHandler.IconAsset, randomSubIconHandler.IconCollectText);
            }
            return new Tuple<IconsParamsSubCH, Sprite, string>(randomIconHandler, randomIconHandler.IconAsset, randomIconHandler.IconCollectText);
        }

        /// <summary>
        /// The boosts applied here stay on the club save until OpenRecapPopup resets them to 1.
        /// </summary>
        public override void OnViewReady()
        {
            base.OnViewReady();
            m_ClubGSH.FrenzyIncomeRateFactor = m_ConfigFrenzyModeParams.IncomeRateBonusFactor;
            m_ClubGSH.FrenzyGenerationDelayFactor = m_ConfigFrenzyModeParams.CollectDelayReductionFactor;

            m_View.m_PlayGround = m_HomePlayGround;
            m_View.AmountCollected = "+$0";

            // Set the view associated with home controller
            m_View.m_PlayGround.transform.SetParent(m_View.m_PlayGroundSlot);
            RectTransform c = m_View.m_PlayGround.GetComponent<RectTransform>();
            c.localPosition = new Vector3(c.localPosition.x, c.localPosition.y, 0);

            // add the event listeners related to the controller
            m_View.OnCollectIcon += CollectAmountInChest;
            m_View.OnFrenzyModeEnd += EndFrenzyMode;
            m_View.OnFirstStepEndAnimationEnd += OpenRecapPopup;
            m_View.OnRecapPopupCollected += RecapPopupCollected;
            m_View.OnCloseFrenzyMode += CloseFrenzyMode;
            m_View.OnFrenzyModeFTUECompleted += FrenzyModeFTUECompleted;
        }

        /// <summary>
        /// The step is validated only when the user ticked "never show again", but the shown
        /// counter increases on every completion and is saved. That counter is what unlocks the
        /// toggle in PreOpenProcess.
        /// </summary>
        private void FrenzyModeFTUECompleted(bool isNeverShowAgainChecked)
        {
            if (isNeverShowAgainChecked)
            {
                m_GlobalGSH.Ftue.ValidateStep(FtueCheckTypes.FrenzyMode);
            }

            m_GlobalGSH.UserInfos.NbFrenzyTutorialShown++;
            Mediators.GetMC<UserManagementMC>().Save();
        }

        private void CollectAmountInChest(double amount)
        {
            // The running total lives in the club save, so the label always shows the accumulated
            // sum rather than the last icon's amount.
            m_ClubGSH.FrenzyChestAmount += amount;
            m_View.AmountCollected = Mediators.GetMC<RevenueGenerationMC>().GetDisplayForm(m_ClubGSH.FrenzyChestAmount);
        }
        /// <summary>
        /// Layering is refreshed and the playground returned to its home container before the owner
        /// is notified with the params.
        /// </summary>
        private void EndFrenzyMode()
        {
            RouterAccess.RefreshLayering();
            m_HomePlayGround.transform.SetParent(m_HomePlayGroundContainer.transform);
            OnFrenzyModeClose?.Invoke(m_ConfigFrenzyModeParams);
        }

        private void OpenRecapPopup()
        {
            // Boosts end here, before the recap opens, so income after the round is no longer
            // scaled.
            m_ClubGSH.FrenzyIncomeRateFactor = 1;
            m_ClubGSH.FrenzyGenerationDelayFactor = 1;

            // RecapPopupCollected is passed as the recap's callback and is also subscribed to the
            // view's OnRecapPopupCollected event.
            GoTo(new FrenzyRecapController(m_ClubGSH, RecapPopupCollected, (SpecialCollectionEvent)m_ConfigFrenzyModeParams.EventTypeID));
        }

        /// <summary>
        /// The chest total is multiplied before collection is requested; with 120 collected and
        /// multiplier 2, 240 is shown and the chest is collected. Config ID 0 sends the daily popup
        /// event, and any other ID sends the general one.
        /// </summary>
        private void RecapPopupCollected(int multiplier)
        {
            m_ClubGSH.FrenzyChestAmount *= multiplier;
            m_View.AmountCollected = Mediators.GetMC<RevenueGenerationMC>().GetDisplayForm(m_ClubGSH.FrenzyChestAmount);
            Mediators.GetMC<ClubManagementMC>().CollectFrenzyChest();
            Mediators.GetMC<ClubManagementMC>().SpecialCollectionEventDone(m_ConfigFrenzyModeParams);
            if (m_ConfigFrenzyModeParams.FrenzyModeConfigID == 0)
            {
                Mediators.GetMC<ServicesMC>().SendEvent(ServicesMC.PopupEvent.SpecialCollectionEventDaily);
            }
            else
            {
                Mediators.GetMC<ServicesMC>().SendEvent(ServicesMC.PopupEvent.SpecialCollectionEvent);
            }
            m_View.RecapPopupCollected();
            ;
        }
        private void CloseFrenzyMode()
        {
            // Analytics records completion only after Close has been called on this controller.
            Close(this, false);
            Services.Get<AnalyticsTP>().FrenzyModeCompleted(m_ConfigFrenzyModeParams.FrenzyModeConfigID);
        }

        /// <summary>
        /// Removes the six handlers added in OnViewReady before base cleanup, so the view no longer
        /// calls back into this controller.
        /// </summary>
        public override void Destroy()
        {
            m_View.OnCollectIcon -= CollectAmountInChest;
            m_View.OnFrenzyModeEnd -= EndFrenzyMode;
            m_View.OnRecapPopupCollected -= RecapPopupCollected;
            m_View.OnFirstStepEndAnimationEnd -= OpenRecapPopup;
            m_View.OnCloseFrenzyMode -= CloseFrenzyMode;
            m_View.OnFrenzyModeFTUECompleted -= FrenzyModeFTUECompleted;

            base.Destroy();
        }
    }
}
