/*
 * Serializable record of a player's look: asset id strings for each face part, accessory and
 * tattoo slot, plus eye, facial and hair colours. It holds no logic. PlayerSubGSH returns this
 * same object as Appearance straight from the save record, so edits made through it change the
 * saved data.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using UnityEngine;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.GameConfigurations.Team.sub;

namespace Assets.Scripts.Game.Data.GameSaves.sub
{
    [Serializable]
    public class PlayerAppearance
    {
        public string m_FaceAssetId;
        public string m_EyeLidsAssetId;
        public string m_EyeBrowsAssetId;
        public string m_NoseStripsAssetId;
        public string m_EarringLAssetId;
        public string m_EarringRAssetId;
        public string m_NecklaceAssetId;
        public string m_FacialTattooAssetId;
        public string m_HairAssetId;
        public string m_FacialHairAssetId;
        public string m_NeckTattooAssetId;
        public Color m_EyesColor;
        /// <summary>
        /// No length is fixed here; the lists hold whatever the creator or serializer puts in them.
        /// </summary>
        public List<Color> m_FacialColors;
        public List<Color> m_HairsColors;
    }
}
