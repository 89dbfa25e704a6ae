/*
 * Holds the FTUE save record and builds one FtueCheckSubGSH for each FtueCheckTypes value, adding
 * save entries for any type the record lacks. It also tracks which check is currently shown.
 * AssignCurrentCheck sets it, and ClearCurrentFtueCheck clears it after the configured helper
 * delay unless told to act at once; both raise OnStepAvailable. ValidateStep forwards to the
 * matching check and, if that check is the one in progress, starts clearing it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Action = System.Action;

namespace Assets.Scripts.Game.Data.GameSaves.sub.User
{
    public class FtueSubGSH : ModelSubGSH<FtueSubGSHData, GlobalGSH>
    {
        public List<FtueCheckSubGSH> m_FtueChecksHandlers = new List<FtueCheckSubGSH>();

        public FtueSubGSH(FtueSubGSHData data, DataContext context, GlobalGSH mainHandler) : base(data, context, mainHandler)
        {
        }

        #region Events

        public event Action OnStepAvailable;
        #endregion

        #region Caches
        public bool IsFtueComplete => Data.m_FtueCompleted;

        public bool IsCheckInProgress => FtueCheckInProgress != null;
        public FtueCheckSubGSH FtueCheckInProgress { get; private set; }
        public FtueCH ConfigFtue { get; private set; }
        #endregion


        protected override void BuildData()
        {
            base.BuildData();
            // Missing checks are added so that older saves also get newly introduced checks
            ConfigFtue = Config.GetCH<FtueCH>();
            foreach (FtueCheckTypes checkType in Enum.GetValues(typeof(FtueCheckTypes)))
            {
                // GetCheckData is called again after the add, so the new handler wraps the same
                // object that is stored in the record.
                if(GetCheckData(checkType) == null)
                    Data.m_FtueChecks.Add(new FtueCheckSubGSHData
                    {
                        m_Type = checkType,
                    });
                m_FtueChecksHandlers.Add(new FtueCheckSubGSH(GetCheckData(checkType), Context, MainHandler).BuildData<FtueCheckSubGSH>());
            }
        }

        public void ValidateStep(FtueCheckTypes type)
        {
            var ftueCheckSubGSH = GetFtueCheck(type);
            ftueCheckSubGSH.ValidateStep();
            // Only the check in progress is cleared; validating any other check leaves the current
            // one in place.
            if (ftueCheckSubGSH == FtueCheckInProgress)
                ClearCurrentFtueCheck();
        }

        public async void ClearCurrentFtueCheck(bool immediate = false)
        {
            // Task.Delay takes milliseconds, and the cast drops any fraction of the configured
            // delay. IsCheckInProgress stays true until the wait ends.
            if(!immediate)
                await Task.Delay((int)ConfigFtue.DelayBetweenHelpers);
            FtueCheckInProgress = null;
            OnStepAvailable?.Invoke();
        }

        public void AssignCurrentCheck(FtueCheckSubGSH currentCheck)
        {
            FtueCheckInProgress = currentCheck;
            OnStepAvailable?.Invoke();
        }

        public FtueCheckSubGSH GetFtueCheck(FtueCheckTypes type) =>
            m_FtueChecksHandlers.Find(gsh => gsh.Type == type);
        
        private FtueCheckSubGSHData GetCheckData(FtueCheckTypes type) =>
            Data.m_FtueChecks.Find(data => data.m_Type == type);
    }
}
