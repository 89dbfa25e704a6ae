namespace Assets.Scripts.Game.ViewController.Tooltip
{
    /// <summary>
    /// Each subclass sets AssetID in its constructor, and that key selects the prefab instantiated
    /// for it.
    /// </summary>
    public abstract class SubTooltipAppearance
    {
        public string AssetID { get; protected set; }         //Context is interpreted by the handler, so it knows the asset of what to be generated
    }
}
