/*
 * Shows a count badge: any count below 1 hides the badge, otherwise it shows the number. The
 * change callback runs after every assignment, including the hidden zero set in the constructor.
 */
using System;
using UnityEngine;
using WeltaVan;

public class NotificationView {
	private TextMeshX Text;
	Action OnChange;

	public NotificationView (Transform parent, Action onChange) {
		Parent = parent;
		Text = Parent.Child("Text").RequiredComponent<TextMeshX>();
		OnChange = onChange;
		// Starts hidden and fires onChange once during construction.
		Count = 0;
	}

	public Transform Parent {get; protected set;}

	public int Count {
		set {
			if (value < 1) {
				Parent.gameObject.SetActive(false);
				OnChange();
				return;
			}
			Parent.gameObject.SetActive(true);
			Text.Text = value.ToString();
			OnChange();
		}
	}
}
