/*
 * Builds one player's panel, the Top or Bottom child of PlayerViews.psd, slides it on screen and
 * attaches clock, stones, army, portrait, name and rating views. Initialize must run once before
 * any panel is built, since it parks both panels off screen and sets the Top and Bottom targets
 * that the constructor and Remove animate toward. Player details come from given data, from a
 * client request, or both, and each arrival rebuilds the rank badge.
 */
using System;
using System.Linq;
using WeltaVan;
using UnityEngine;
using Chess2;
using Chess2.Networking;

public class PlayerView : VelrotoObject {
	private readonly ClockView Clock;
	private readonly StonesView Stones;
	private readonly GameObject View;
	private readonly bool IsTop;
	private static Vector3 Top, Bottom;
	private static Vector3 Offset = new Vector3(0, 500, 0);
	
	public PlayerView(Player model, Situation situation, PlayerData givenPlayerData, string account, Chess2.Color viewFrom, TimeSpan maxTime, DisplayScheduler scheduler, Chess2.BaseClient.Client client = null) {
		var realSide = "Top";
		Vector3 pos;
		bool top = true;
		
		// The player whose color matches the viewing side sits at the bottom, and the opponent
		// goes on top.
		if (model.Color == viewFrom) {
			realSide = "Bottom";
			pos = Bottom;
			top = false;
		}
		else {
			pos = Top;
			IsTop = true;
		}
		
		View = GameObject.Find("PlayerViews.psd").transform.Child(realSide).gameObject;
		View.transform.Animate("localPosition", pos, 1.4f, false);
		foreach (var piece in View.transform.Child("Background").Descendants()) {
			// Only the background child named after the player's color stays visible.
			piece.renderer.enabled = piece.name == model.Color.ToString();
		}
		
		Clock = new ClockView(View, model.Clock, maxTime);
		Stones = new StonesView(View, situation, model.Stones, model.Color, top, scheduler);
		new ArmyView(View, model.Army, IsTop);
		
		if (account != null && client != null) {
			var r = client.GetPlayerData(account);
			r.OnResponse(recvPlayerData => {
				// The reply may arrive after the panel is gone, so the game object is checked
				// first.
				if (recvPlayerData != null && this.gameObject != null) {
					UpdatePlayerData(recvPlayerData, model);
				}
			});
		}
		
		if (givenPlayerData != null) {
			UpdatePlayerData(givenPlayerData, model);
		}
	}
	
	//======================================================================================
	
	private void UpdatePlayerData(Chess2.Networking.PlayerData data, Player model) {
		// Light players get a 0.25 gray for name and rating, and others get 0.75.
		float values = (model.Color == Chess2.Color.Light) ? -0.25f : 0.25f;
		var color = new UnityEngine.Color(0.5f + values, 0.5f + values, 0.5f + values, 1.0f);
		
		new PortraitView(View, data);
		new PlayerNameView(View, data, color);
		var ratingView = new PlayerRatingView(View, data, color);
		
		var elements = View.transform.Child("Elements");
		var category = elements.FindChild("Category");
		// A badge from an earlier call is removed first, so given data followed by a server reply
		// still leaves one badge.
		if (category != null) {
			ObjectExtensions.Destroy(category.gameObject, false);
		}
		
		if (ratingView.View.renderer.enabled) {
			var cat = new CategoryView(data.Rank).Parent;
			cat.name = "Category";
			
			cat.parent = elements;
			cat.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			
			var catBounds = cat.gameObject.Bounds();
			var bounds = ratingView.View.Bounds();
			
			// On top, the badge's bottom edge meets the rating's top edge. On the bottom, its top
			// edge sits 5 units below the rating. Right edges and minimum z are aligned in both
			// cases.
			var by = IsTop?
				new Vector3(bounds.max.x - catBounds.max.x, bounds.max.y - catBounds.min.y, bounds.min.z - catBounds.min.z):
				new Vector3(bounds.max.x - catBounds.max.x, bounds.min.y - catBounds.max.y - 5, bounds.min.z - catBounds.min.z);
			
			cat.transform.Translate(by);
		}
		
		gameObject.SetLayer("GUI");
	}
	
	//======================================================================================
	
	public static void Initialize() {
		var playerViews = GameObject.Find("PlayerViews.psd");
		
		var top = playerViews.transform.Child("Top");
		var bottom = playerViews.transform.Child("Bottom");
		
		Top = new Vector3(10, 11, 0);
		// Panels start 500 units off screen, the top one upward and the bottom one downward, and
		// Remove sends them back the same way.
		top.localPosition += Offset;
		Bottom = new Vector3(11, -16, 0);
		bottom.localPosition -= Offset;

		top.Child("Elements").Child("text_time").Translate(0, -1, 0);
		
		var colors = new string[] { "Dark", "Light" };
		foreach (var colorString in colors) {
			// Stone 1 of the top panel is the template for this color on both sides, and every
			// stone is swapped for a hidden copy of it.
			var stone1 = top.Child("Stones" + colorString).Child("1").gameObject;
			
			foreach (var side in new Transform[] { top, bottom }) {
				var stones = side.Child("Stones" + colorString).Children().ToArray();
				
				foreach (var stoneToReplace in stones) {
					var newView = ReplaceView.Replace(stoneToReplace.gameObject, stone1, true);
					newView.renderer.enabled = false;
				}
			}
		}
	}
	
	//======================================================================================
	
	public void Remove() {
		if (IsTop) {
			View.transform.Animate("localPosition", Top + Offset, 1.4f, false);
		}
		else {
			View.transform.Animate("localPosition", Bottom - Offset, 1.4f, false);
		}
		
		// This does not remove the stone copies; it only queues their destruction for the next
		// StonesView that is built.
		Stones.Info.DeInitialize();
	}
	
	//======================================================================================
	
	public override void Update() {
		base.Update();
		Clock.Update();
	}
}
