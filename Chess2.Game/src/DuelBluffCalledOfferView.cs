using UnityEngine;
using WeltaVan;
using System;

/// <summary>
/// Offer shown after a successful bluff call. All fields are static, so every instance shares one
/// panel, and they must be assigned before construction.
/// </summary>
internal class DuelBluffCalledOfferView : GameScreen
{
	static GameObject Parent;
	static Vector3 PositionEnabled;
	static Vector3 PositionDisabled;
	static Button GainButton;
	static Button DestroyButton;
	static GameObject DestroyLight;
	static GameObject DestroyDark;
	static GameObject AcquireLight;
	static GameObject AcquireDark;

	/// <summary>
	/// Must run before any offer is built, as GameScene.Initialize does for its buttons: it records
	/// the panel's laid-out position as enabled, parks it 2 units up, out of view, and makes Gain
	/// fire Select and Destroy fire Cancel, the controls the context binds to the two rewards.
	/// Each button holds its light and dark art, of which the constructor shows one.
	/// </summary>
	public static void Initialize()
	{
		Parent = GameObject.Find("BluffCalledOffer");
		PositionEnabled = Parent.transform.localPosition;
		PositionDisabled = PositionEnabled + new Vector3(0, 2, 0);
		Parent.transform.localPosition = PositionDisabled;

		var gain = Parent.transform.Child("Gain");
		var destroy = Parent.transform.Child("Destroy");
		AcquireLight = gain.Child("AcquireLight").gameObject;
		AcquireDark = gain.Child("AcquireDark").gameObject;
		DestroyLight = destroy.Child("DestroyLight").gameObject;
		DestroyDark = destroy.Child("DestroyDark").gameObject;

		GainButton = new Button(new VelrotoWrapper(gain.gameObject), () => Controls.Select.Trigger.Notify());
		DestroyButton = new Button(new VelrotoWrapper(destroy.gameObject), () => Controls.Cancel.Trigger.Notify());
		GainButton.gameObject.Component<BoxCollider>().enabled = false;
		DestroyButton.gameObject.Component<BoxCollider>().enabled = false;
	}

	public DuelBluffCalledOfferView(Action<Chess2.CallBluffReward> answer, Chess2.Player player)
	{
		var contextScreen = new ContextScreen();
		AddComposition(contextScreen);
		// Select always answers Acquire and Cancel always answers Destroy.
		contextScreen.UpdateContext(
			new ControllerContext.ContextValues {
				Select = new ControllerContext.ContextValue() {
					Text = "Gain Stone",
					What = () => {
						answer(Chess2.CallBluffReward.GainStone);
					}
				},
				Cancel = new ControllerContext.ContextValue() {
					Text = "Destroy Stone",
					What = () => {
						answer(Chess2.CallBluffReward.RemoveStone);
					}
				}
			}
		);
		// White shows the light Acquire and dark Destroy art, any other colour the reverse, so
		// exactly one variant of each button is visible.
		var isWhite = player.Color == Chess2.Color.Light;
		AcquireLight.SetActive(isWhite);
		DestroyDark.SetActive(isWhite);
		AcquireDark.SetActive(!isWhite);
		DestroyLight.SetActive(!isWhite);
	}

	protected override void OnActive()
	{
		base.OnActive();
		// Colliders and the 0.4 second slide apply only to pointer input.
		if (Platforms.Current.Input().Pointy())
		{
			GainButton.gameObject.Component<BoxCollider>().enabled = true;
			DestroyButton.gameObject.Component<BoxCollider>().enabled = true;
			Parent.transform.Animate("localPosition", PositionEnabled, 0.4f);
		}
	}

	protected override void OnInactive()
	{
		base.OnInactive();
		if (Platforms.Current.Input().Pointy())
		{
			GainButton.gameObject.Component<BoxCollider>().enabled = false;
			DestroyButton.gameObject.Component<BoxCollider>().enabled = false;
			Parent.transform.Animate("localPosition", PositionDisabled, 0.4f);
		}
	}
}
