/*
 * The contract for menu entries: focus changes, a view object, and an enabled check.
 */
using WeltaVan;
using UnityEngine;

namespace WeltaVan {
	public interface IMenuItem {
		void GainFocus();
		void LoseFocus();

		GameObject View();

		bool IsEnabled();
	}
}
