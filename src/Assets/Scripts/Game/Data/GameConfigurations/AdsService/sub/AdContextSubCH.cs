/*
 * Read-only view over one ad placement's config entry, exposing whether that context is available
 * and its placement key.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub
{
	public class AdContextSubCH : ModelSubCH<AdContextSubCHData, AdsServiceCH>
	{
		public AdContextSubCH(AdContextSubCHData data, DataContext context, AdsServiceCH mainHandler) : base(data, context, mainHandler)
		{
		}

		public bool ContextAvailability => Data.m_ContextAvailability;

		public string PlacementKey => Data.m_PlacementKey;
	}

	[Serializable]
	public class AdContextSubCHData
	{
		public bool m_ContextAvailability;
		/// <summary>
		/// Keeps "NotDefined" when the serialized data gives no key.
		/// </summary>
		public string m_PlacementKey = "NotDefined";
	}
}
