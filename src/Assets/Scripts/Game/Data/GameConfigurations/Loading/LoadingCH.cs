/*
 * Holds the loading-screen quotes as sub-handlers, one per m_LoadingQuotes entry, built in
 * BuildSubHandlers. MakeQuotesArray returns a new list on each call. With ftue set, it keeps only
 * quotes whose FTUEOrder is above zero and sorts them in ascending order. Otherwise it returns
 * every quote in configuration order, unsorted.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.Loading
{
    using System.Collections.Generic;
    using System.Linq;
    using LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
    using UnityEngine;

    [CreateAssetMenu(fileName = "LoadingCH", menuName = "Data/GameConfiguration/LoadingCH")]
    public class LoadingCH : ModelCH<LoadingCHData>
    {
        public List<LoadingQuotesSubCH> m_LoadingQuotesHandler;

        public override void BuildSubHandlers()
        {
            base.BuildSubHandlers();
            this.m_LoadingQuotesHandler = this.Data.m_LoadingQuotes.Select(data => new LoadingQuotesSubCH(data, this.Context, this).BuildData<LoadingQuotesSubCH>()).ToList();
        }

        public List<LoadingQuotesSubCH> MakeQuotesArray(bool ftue)
        {
            List<LoadingQuotesSubCH> list = new List<LoadingQuotesSubCH>();
            foreach (LoadingQuotesSubCH loadingQuotesSubCH in this.m_LoadingQuotesHandler)
            {
                if (ftue)
                {
                    if (loadingQuotesSubCH.FTUEOrder > 0)
                    {
                        list.Add(loadingQuotesSubCH);
                    }
                }
                else
                {
                    list.Add(loadingQuotesSubCH);
                }
            }

            if (ftue)
            {
                this.SortQuotes(list);
            }

            return list;
        }

        /// <summary>
        /// Sorts in place, ascending by FTUEOrder, by comparing every pair and swapping when
        /// list[i] is lower. For orders [3, 1, 2], the swaps give [1, 3, 2] and then [1, 2, 3].
        /// </summary>
        private void SortQuotes(List<LoadingQuotesSubCH> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[i].FTUEOrder < list[j].FTUEOrder)
                    {
                        LoadingQuotesSubCH intermediary = list[i];
                        list[i] = list[j];
                        list[j] = intermediary;
                    }
                }
            }
        }
    }
}
