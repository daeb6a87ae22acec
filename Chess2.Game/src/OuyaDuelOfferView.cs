/*
 * Screen for answering a duel offer. The constructor adds a ContextScreen that labels Select
 * "Duel" and Cancel "Decline", and those controls call Answer with true or false. Static
 * Initialize finds the shared "DuelOffer" panel and its two buttons once, parks the panel and
 * disables their colliders. When the input is pointy, becoming active enables the colliders and
 * slides the panel to PositionEnabled over 0.4, and becoming inactive reverses both. With
 * non-pointy input the panel stays parked and answers come only through the controls.
 */
using System;
using Chess2;
using WeltaVan;
using UnityEngine;

class OuyaDuelOfferView : GameScreen
{
	Action<bool> Answer;
	static GameObject Parent;
	/// <summary>
	/// Both positions are localPosition values for the DuelOffer panel.
	/// </summary>
	static Vector3 PositionEnabled = new Vector3(0.15f, -1.4f, 0), PositionDisabled = new Vector3(0, 0.5f, 0);
	static Button AcceptButton;
	static Button DeclineButton;

	/// <summary>
	/// Must run before any offer view is built, as GameScene.Initialize does for its buttons: it
	/// parks the panel at PositionDisabled and makes Accept fire Select and Decline fire Cancel,
	/// the controls the context binds to the two answers.
	/// </summary>
	public static void Initialize()
	{
		Parent = GameObject.Find("DuelOffer");
		Parent.transform.localPosition = PositionDisabled;
		AcceptButton = new Button(new VelrotoWrapper(Parent.transform.Child("Accept").gameObject), () => Controls.Select.Trigger.Notify());
		DeclineButton = new Button(new VelrotoWrapper(Parent.transform.Child("Decline").gameObject), () => Controls.Cancel.Trigger.Notify());
		// The colliders start off so the parked buttons cannot receive clicks until OnActive
		// enables them.
		AcceptButton.gameObject.Component<BoxCollider>().enabled = false;
		DeclineButton.gameObject.Component<BoxCollider>().enabled = false;
	}

	public OuyaDuelOfferView(Duel model, Action<bool> answer)
	{
		Answer = answer;
		var context = new ContextScreen();
		AddComposition(context);
		context.UpdateContext(new ControllerContext.ContextValues
		{
			Select = new ControllerContextBase<ControllerContext.ContextValues>.ContextValue
			{
				Text = "Duel",
				What = delegate { Answer(true); }
			},
			Cancel = new ControllerContextBase<ControllerContext.ContextValues>.ContextValue
			{
				Text = "Decline",
				What = delegate { Answer(false); }
			},
		});

	}

	protected override void OnActive()
	{
		base.OnActive();
		// Only pointy input shows the clickable panel. Button clicks reach Answer indirectly, by
		// notifying Select or Cancel, which the context binds.
		if (Platforms.Current.Input().Pointy())
		{
			AcceptButton.gameObject.Component<BoxCollider>().enabled = true;
			DeclineButton.gameObject.Component<BoxCollider>().enabled = true;
			Parent.transform.Animate("localPosition", PositionEnabled, 0.4f);
		}
	}

	protected override void OnInactive()
	{
		base.OnInactive();
		if (Platforms.Current.Input().Pointy())
		{
			AcceptButton.gameObject.Component<BoxCollider>().enabled = false;
			DeclineButton.gameObject.Component<BoxCollider>().enabled = false;
			Parent.transform.Animate("localPosition", PositionDisabled, 0.4f);
		}
	}
}
