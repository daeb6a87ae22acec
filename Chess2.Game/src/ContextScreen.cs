using System.Collections.Generic;
using WeltaVan;

/// <summary>
/// Binds Controls to the values of the current context while its screen is active: a control's
/// Trigger runs the value's What and its Available label is the value's Text. A null value leaves
/// the control without an action and with an empty label, which hides its button.
/// </summary>
public sealed class ContextScreen : CompositionScreen {

	ControllerContext.ContextValues Values = new ControllerContext.ContextValues();
	readonly List<ISubscription> Bindings = new List<ISubscription>();
	bool IsActive;

	/// <summary>
	/// While inactive the values are only stored; OnActive binds them.
	/// </summary>
	public void UpdateContext (ControllerContext.ContextValues values) {
		Values = values;
		if (IsActive) {
			Unbind();
			Bind();
		}
	}

	public void Clear () {
		UpdateContext(new ControllerContext.ContextValues());
	}

	void Bind () {
		Bind(Controls.Select, Values.Select);
		Bind(Controls.Cancel, Values.Cancel);
		Bind(Controls.Other, Values.Other);
	}

	/// <summary>
	/// A null value is bound as well, so a context bound earlier cannot answer the control
	/// through it.
	/// </summary>
	void Bind (Controls.Control control, ControllerContext.ContextValue value) {
		Bindings.Add(value == null ? control.Bind(string.Empty, null) : control.Bind(value.Text, value.What));
	}

	void Unbind () {
		foreach (var binding in Bindings) binding.Unsubscribe();
		Bindings.Clear();
	}

	protected override void OnActive () {base.OnActive(); IsActive = true; Bind();}
	protected override void OnInactive () {base.OnInactive(); IsActive = false; Unbind();}
	protected override void OnRemoved () {base.OnRemoved(); IsActive = false; Unbind();}
}
