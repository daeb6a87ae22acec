using System;
using System.Collections.Generic;
using UnityEngine;
using WeltaVan;

/// <summary>
/// A controller picture that labels its buttons with what they do in the current context: the
/// values of type TValues that a ContextScreen binds to Controls.
/// </summary>
public abstract class ControllerContextBase<TValues> : VelrotoObject
{
	/// <summary>
	/// One action of a context: Text is the label shown for it, What runs when it is chosen.
	/// </summary>
	public class ContextValue
	{
		public string Text;
		public Action What;
	}

	readonly List<ISubscription> Labels = new List<ISubscription>();

	protected ControllerContextBase()
	{
		PreDestroy += () =>
		{
			foreach (var label in Labels) label.Unsubscribe();
		};
	}

	/// <summary>
	/// Places the art of an Ouya button (O, U, Y or A) with a label beside it, in the given row.
	/// The label follows the control; while the control has none, both hide.
	/// </summary>
	protected void AddLabel(Controls.Control control, string ouyaButton, int row)
	{
		var icon = new WeltaVan.Sprite(new MaterialX("OUYAButtons/OUYA_{0}".FormatX(ouyaButton), true), true);
		icon.Parent(this, false);
		icon.gameObject.transform.localPosition = new Vector3(0, -row, 0);

		var label = new GameObject(ouyaButton).AddComponent<TextMeshX>();
		label.transform.parent = icon.gameObject.transform;
		label.transform.localPosition = new Vector3(1, 0, 0);
		label.gameObject.RequiredComponent<TextMesh>().anchor = TextAnchor.MiddleLeft;

		Labels.Add(control.Available.AddObserver(text =>
		{
			label.Text = text;
			icon.gameObject.SetActive(!text.IsNullOrEmpty());
		}));
	}
}
