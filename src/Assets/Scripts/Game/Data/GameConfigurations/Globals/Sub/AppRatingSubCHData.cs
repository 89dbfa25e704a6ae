/*
 * Serialized rating thresholds for AppRatingSubCH. Two of the float values are multiplied by 1000
 * when read, and one is only rounded.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.Globals.Sub
{
    using System;
    using LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;

	[Serializable]
    public class AppRatingSubCHData : GameSaveData
    {
        public float m_MinTimePlayedSinceLastPopup;
        public int m_IncreaseValueMinTimePlayerSinceLastPopup;
        public float m_MinTimePlayedInCurrentSession;
        public float m_MinTimeWithoutSwiping;
        public int m_MinNumberPopupDisplayed;
    }
}
