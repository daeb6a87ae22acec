/*
 * A screen whose only composed part is a ContextScreen, kept in a readonly field so outside code
 * can reach it.
 */
using WeltaVan;

public class ControlsParent : GameScreen
{
    public readonly ContextScreen ContextScreen;

    public ControlsParent ()
    {
		this.AddComposition(this.ContextScreen = new ContextScreen());
    }
}
