using WeltaVan;

/// <summary>
/// A part of a screen rather than a screen of its own: it is added to a GameScreen with
/// AddComposition, lives inside it, receives its lifecycle and reaches it through Parent().
/// </summary>
public abstract class CompositionScreen : ScreenBase {
}
