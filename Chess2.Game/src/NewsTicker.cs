using System.Collections.Generic;
using UnityEngine;
using WeltaVan;

/// <summary>
/// The line of news at the bottom of the screen. Items are shown one at a time, each for ShowTime
/// seconds, in the order they fall due; errors are shown in red.
/// </summary>
public static class NewsTicker
{
	public enum NewsType
	{
		ERROR,
		GAME_MESSAGE,
	}

	public class NewsItem
	{
		public readonly NewsType Type;
		public readonly string Text;

		public NewsItem(NewsType type, string text)
		{
			Type = type;
			Text = text;
		}
	}

	const float ShowTime = 6;

	static readonly Queue<NewsItem> Due = new Queue<NewsItem>();
	static TextMeshX Line;
	static bool Showing;

	/// <summary>
	/// The item falls due delay seconds from now.
	/// </summary>
	public static void Add(NewsItem item, float delay)
	{
		VelrotoObject.Delayed(delay, () =>
		{
			Due.Enqueue(item);
			if (!Showing)
				ShowNext();
		});
	}

	/// <summary>
	/// Shows the next item due, or clears the line when there is none.
	/// </summary>
	static void ShowNext()
	{
		if (Line == null)
			Line = MakeLine();

		if (Due.Count == 0)
		{
			Showing = false;
			Line.Text = string.Empty;
			return;
		}

		Showing = true;
		var item = Due.Dequeue();
		Line.Color = item.Type == NewsType.ERROR ? new Color(1, 0.2f, 0.2f) : (Color?)null;
		Line.Text = item.Text;
		VelrotoObject.Delayed(ShowTime, ShowNext);
	}

	/// <summary>
	/// A text at the bottom centre of the HUD, kept across levels.
	/// </summary>
	static TextMeshX MakeLine()
	{
		var line = new VelrotoObject();
		line.gameObject.name = "NewsTicker";
		line.DontDestroyOnLoad();
		line.gameObject.transform.localPosition = new Vector3(960, -1025);
		var text = line.gameObject.Component<TextMeshX>();
		var mesh = line.gameObject.GetComponent<TextMesh>();
		mesh.anchor = TextAnchor.LowerCenter;
		line.gameObject.renderer.material = mesh.font.material;
		line.gameObject.SetLayer("GUI");
		return text;
	}
}
