using System;

namespace WeltaVan
{

  /// Object holding references to a node's input & output.
  [Serializable]
  public class Connection<T>
  {
    /// <summary>
    /// Both ends are public fields left at their defaults until assigned.
    /// </summary>
    public T Input;
    public T Output;
  } // class Connection<T>

} // namespace WeltaVan
