using Chess2;
using UnityEngine;
using WeltaVan;

/// <summary>
/// Game-over card, set as the game scene's opaque cover when the game has a result. It names the
/// winner and the reason; leaving it pops the game scene too, since a finished game has nothing
/// left to do.
/// </summary>
public class WinScreen : GameScreen
{
	/// <summary>
	/// One card serves every game, so its texts are shared; GameGUIController posts them in the
	/// "game.complete" analytic after the card is built.
	/// </summary>
	public static TextMeshX WinnerText, ReasonText;
	static MenuRevealer Revealer;

	public WinScreen(Chess2.Result result)
	{
		// A destroyed scene object compares equal to null, so a reloaded scene is looked up again.
		if (WinnerText == null)
		{
			var view = GameObject.Find("WinScreen").transform;
			WinnerText = view.Child("WinnerText").gameObject.Component<TextMeshX>();
			ReasonText = view.Child("ReasonText").gameObject.Component<TextMeshX>();
			// Clicking the card's button fires Select, which the context below turns into leaving.
			new Button(new VelrotoWrapper(view.Child("Continue").gameObject), () => Controls.Select.Trigger.Notify());
			Revealer = new MenuRevealer(view);
		}

		// No winner is a draw; otherwise the side is named, e.g. "Light Wins".
		WinnerText.Text = result.Winner == null ? "Draw" : "{0} Wins".FormatX(result.Winner.Value);
		ReasonText.Text = result.Reason.NiceName();

		AddComposition(new ContextScreen());
		Composition<ContextScreen>().UpdateContext(new ControllerContext.ContextValues
		{
			Select = new ControllerContext.ContextValue { Text = "Back to menu", What = Leave },
		});
	}

	/// <summary>
	/// Pops the game scene this card covers, which removes the card with it.
	/// </summary>
	void Leave()
	{
		if (Back != null)
		{
			Back.PopSafe();
		}
	}

	protected override void OnAdded()
	{
		base.OnAdded();
		Revealer.CenterFromRight();
	}

	protected override void OnRemoved()
	{
		base.OnRemoved();
		Revealer.Right();
	}
}
