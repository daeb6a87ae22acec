/*
 * Gives a game screen a side menu. It adds a SideScreen and then a MenuScreen, both sharing the
 * side slider and the slider's child named parentName.
 */
using System;
using UnityEngine;
using WeltaVan;

public static class SideMenuScreen {

	public static void Add (GameScreen to, string parentName, Envelope.Slider slider = null) {
		var side = new SideScreen(slider);
		// The slider is taken from the argument or from MenuSceneScript.Envelope.Side. Failing
		// both, nothing is added.
		if (side.Slider == null) throw new InvalidOperationException();
		to.AddComposition(side);
		var menu = new MenuScreen();
		to.AddComposition(menu);
		menu.Slider = side.Slider;
		var parent = side.Slider.Parent.Child(parentName);
		menu.ParentView = parent;
		side.View = parent.gameObject;
	}

}
