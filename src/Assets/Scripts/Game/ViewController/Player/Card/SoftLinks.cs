namespace Assets.Scripts.Game.ViewController.Player.Card
{
  /// <summary>
  /// A link to a child of the card, by its name.
  /// </summary>
  [System.Serializable]
  public class SoftLinks
  {
    public string m_ChildName;

    /// <summary>
    /// Gives the child name, or null for a null link.
    /// </summary>
    public static explicit operator string(SoftLinks link) => link?.m_ChildName;
  }
}
