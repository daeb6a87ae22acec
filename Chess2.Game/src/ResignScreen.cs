/*
 * Resign confirmation: a ContextScreen whose cancel action pops back to the game, whose other
 * action pops the screen and then calls the given resign callback, and whose select action comes
 * from the caller.
 */
using System;
using UnityEngine;
using WeltaVan;
using Chess2;
using Chess2.Networking;

public class ResignScreen : GameScreen {
	private static Vector3 EnabledPosition, DisabledPosition;
	private static Action Resign;
	
	public ResignScreen(Action resign, ControllerContext.ContextValue select) {
		Resign = () => {
			Pop();
			resign();
		};
		
		AddComposition(new ContextScreen());
		Composition<ContextScreen>().UpdateContext(new ControllerContext.ContextValues {
			Cancel = new ControllerContext.ContextValue { Text = "Back to game", What = () => Pop() },
			Other = new ControllerContext.ContextValue { Text = "Resign", What = () => { Pop(); resign(); } },
			Select = select
		});
	}
}
