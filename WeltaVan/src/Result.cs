namespace WeltaVan
{
  /// The outcome of a game.
  public enum Result
  {
    /// <summary>
    /// None is zero, so an unset Result field means no outcome yet.
    /// </summary>
    None = 0,
    Win = 1,
    Loss = 2,
    Draw = 3
  } // Class Result

} // Namespace
