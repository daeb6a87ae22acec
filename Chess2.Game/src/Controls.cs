using System;
using System.Collections.Generic;
using WeltaVan;

/// <summary>
/// The three logical actions the screens offer. Input fires a control's Trigger (Enter on PC,
/// a pad button, an on-screen button); the context bound to it last answers.
/// </summary>
public static class Controls
{
	public static readonly Control Select = new Control();
	public static readonly Control Cancel = new Control();
	public static readonly Control Other = new Control();

	/// <summary>
	/// The default player's pad buttons fire the controls on every platform, each scene.
	/// </summary>
	static Controls()
	{
		new PadInput().DontDestroyOnLoad();
	}

	class PadInput : VelrotoObject
	{
		public override void Update()
		{
			base.Update();
			switch (InputMappingsOld.GetSingleButton(InputMappingsOld.DefaultPlayer))
			{
				case InputMappingsOld.Button.SELECT: Select.Trigger.Notify(); break;
				case InputMappingsOld.Button.CANCEL: Cancel.Trigger.Notify(); break;
				case InputMappingsOld.Button.OTHER: Other.Trigger.Notify(); break;
			}
		}
	}

	/// <summary>
	/// One action. Bindings stack: the last one made runs on Trigger and gives the label, and
	/// ending it hands the control back to the binding made before it.
	/// </summary>
	public class Control
	{
		public readonly WeltaVan.Event Trigger = new WeltaVan.Event();

		/// <summary>
		/// The label of the action that Trigger runs; empty while there is none, so its buttons
		/// hide. A new observer gets the current label at once.
		/// </summary>
		public readonly UpdateEvent<string> Available = new UpdateEvent<string>();

		readonly List<Binding> Bindings = new List<Binding>();

		public Control()
		{
			Available.Notify(string.Empty);
			Trigger.AddObserver(() =>
			{
				var what = Top().What;
				if (what != null) what();
			});
		}

		/// <summary>
		/// A null action binds the control to nothing, and its label is then empty.
		/// </summary>
		public ISubscription Bind(string text, Action what)
		{
			var binding = new Binding { Owner = this, Text = text, What = what };
			Bindings.Add(binding);
			Publish();
			return binding;
		}

		Binding Top()
		{
			return Bindings.Count > 0 ? Bindings[Bindings.Count - 1] : new Binding();
		}

		void Publish()
		{
			var top = Top();
			Available.Notify(top.What != null && top.Text != null ? top.Text : string.Empty);
		}

		class Binding : ISubscription
		{
			public Control Owner;
			public string Text;
			public Action What;

			public void Unsubscribe()
			{
				if (Owner.Bindings.Remove(this)) Owner.Publish();
			}
		}
	}
}
