using System;
using System.Collections.Generic;
using WeltaVan;

/// <summary>
/// Keeps subscriptions for the time its screen is added: each WhileAdded item subscribes when
/// the screen is added and is unsubscribed when it is removed.
/// </summary>
public sealed class EventScreen : CompositionScreen {

	public readonly List<Func<ISubscription>> WhileAdded = new List<Func<ISubscription>>();
	readonly List<ISubscription> Subscriptions = new List<ISubscription>();

	protected override void OnAdded () {
		base.OnAdded();
		foreach (var subscribe in WhileAdded) Subscriptions.Add(subscribe());
	}

	protected override void OnRemoved () {
		base.OnRemoved();
		foreach (var subscription in Subscriptions) subscription.Unsubscribe();
		Subscriptions.Clear();
	}
}
