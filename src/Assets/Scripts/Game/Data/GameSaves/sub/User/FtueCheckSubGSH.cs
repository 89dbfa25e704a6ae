/*
 * Tracks one FTUE check type's progress against the number of validations its config requires.
 * BuildData must run first, because it looks up that config by the saved type. ValidateStep then
 * counts up, raising OnValidateStep for each partial step and OnCompleteCheck once the target is
 * reached.
 */
using System;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub;
using Action = System.Action;
using UnityEngine;

namespace Assets.Scripts.Game.Data.GameSaves.sub.User
{
    public class FtueCheckSubGSH : ModelSubGSH<FtueCheckSubGSHData, GlobalGSH>
    {
        #region Events
        public event Action OnValidateStep;
        public event Action OnCompleteCheck;
        #endregion

        #region ConfigCH
        public FtueCheckSubCH ConfigCheck { get; private set; }
        #endregion

        public bool IsCompleted => Data.m_Completed;

        public int Progress => Data.m_Progress;

        public FtueCheckTypes Type => Data.m_Type;

        public FtueCheckSubGSH(FtueCheckSubGSHData data, DataContext context, GlobalGSH mainHandler) : base(data, context, mainHandler)
        {
        }

        protected override void BuildData()
        {
            base.BuildData();
            ConfigCheck = Config.GetCH<FtueCH>().GetCheckByType(Data.m_Type);
        }

        public void ResetStep()
        {
            // Clears progress and completion without raising either event.
            Data.m_Progress = 0;
            Data.m_Completed = false;
        }

        public void ValidateStep()
        {
            // Once the target is reached, further calls do nothing, so completion fires only once.
            // With ValidationNumb 3, calls one and two raise OnValidateStep, and call three marks
            // the check completed and raises OnCompleteCheck.
            if(Data.m_Progress >= ConfigCheck.ValidationNumb)
                return;
            Data.m_Progress++;

            if (Data.m_Progress < ConfigCheck.ValidationNumb)
            {
                OnValidateStep?.Invoke();
                return;
            }
            Data.m_Completed = true;
            OnCompleteCheck?.Invoke();
        }
    }
}
