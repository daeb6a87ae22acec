namespace WeltaVan
{
  /// Functions required for managing a cell.
  public interface ICell
  {
    /// Retrieve the X value.
    int X { get; }

    /// Retrieve the Y value.
    int Y { get; }
  } // interface ICell

} // namespace WeltaVan
