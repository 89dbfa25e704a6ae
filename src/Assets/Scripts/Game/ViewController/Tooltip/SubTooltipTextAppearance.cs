/*
 * Describes a single text entry with AssetID "Text", built from content plus an optional title and
 * icon asset ID.
 */
namespace Assets.Scripts.Game.ViewController.Tooltip
{
    [System.Serializable]
    public class SubTooltipTextAppearance : SubTooltipAppearance
    {
        public LocalizedField Title { get; }
        public LocalizedField Content { get; }
        public string IconAssetID { get; }           
        
        public SubTooltipTextAppearance(LocalizedField title, LocalizedField content, string iconAssetId)
        {
            this.AssetID = "Text";
            this.Title = title;
            this.Content = content;
            this.IconAssetID = iconAssetId;
        }
        
        /// <summary>
        /// IconAssetID stays null here; the single-argument form below also leaves Title null.
        /// </summary>
        public SubTooltipTextAppearance(LocalizedField title, LocalizedField content)
        {
            this.AssetID = "Text";
            this.Title = title;
            this.Content = content;
        }
        
        public SubTooltipTextAppearance(LocalizedField content)
        {
            this.AssetID = "Text";
            this.Content = content;
        }
    }
}
