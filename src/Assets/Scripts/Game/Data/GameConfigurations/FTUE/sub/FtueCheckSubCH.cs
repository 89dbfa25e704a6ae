/*
 * Exposes one FTUE check entry, its type and validation count, built by FtueCH either from the
 * config or as a default for a type the config left out.
 */
using System;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;

namespace Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub
{
    public class FtueCheckSubCH: ModelSubCH<FtueCheckSubCHData, FtueCH>
    {
        public FtueCheckSubCH(FtueCheckSubCHData data, DataContext context, FtueCH mainHandler) : base(data, context, mainHandler)
        {
        }

        public int ValidationNumb => Data.m_ValidationNumb;
        public FtueCheckTypes Type => Data.m_Type;
    }

    [Serializable]
    public class FtueCheckSubCHData
    {
        public FtueCheckTypes m_Type;
        /// <summary>
        /// The default of 1 also applies to the entries FtueCH creates for missing types.
        /// </summary>
        public int m_ValidationNumb = 1;
    }
}
