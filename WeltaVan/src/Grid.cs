using System;

namespace WeltaVan
{

  /// Grid is a 2D Array that automatically keeps track of dimensions and comes
  /// with functions to convert to and from x,y coordinates.
  [Serializable]
  public class Grid<C, T> where C : ICell
  {
    /// Data behind the Grid.
    protected T[,] Data;

    /// Size of the Grid.
    public Dimensions2D Dimensions { get; protected set; }

    /// Build a grid of a specific dimension with a specifiic cell type.
    public Grid(Dimensions2D dimensions)
    {
      Dimensions = dimensions;
      // Data is indexed [x, y], so Width bounds X and Height bounds Y.
      Data = new T[Dimensions.Width, Dimensions.Height];
    }

    /// Retrieve the value in a specific spot.
    public T Get(C where) { return Data[where.X, where.Y]; }

    /// Set the value of a specific spot.
    public void Set(T what, C where) { Data[where.X, where.Y] = what; }
  } // Class Grid

} // Namespace
