/// <summary>
/// Declares an internal class with no fields, properties or methods.
/// </summary>
class PlayerViewer {
}
