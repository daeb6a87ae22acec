using System;
using System.Collections.Generic;
using System.Linq;
using Chess2;
using WeltaVan;
using UnityEngine;

/// <summary>
/// Draws the pieces of a situation, one PieceView each, and shows every change the situation
/// reports (a piece moved, added or removed) as a step of the scheduler, with its sounds. The
/// events may come from the game's thread; the views change only when the scheduler plays them.
/// The board lies flat around the origin of its parent, five units a square, a1 at the light
/// player's left; the pieces are kept by their own object, so a piece shown on a square it does not
/// hold (as the tutorial does) stays shown until it is removed.
/// </summary>
public class BoardView : VelrotoObject
{
	const float SquareSize = 5;
	/// <summary>
	/// Board sprites lie this far above the board so that they are drawn over it.
	/// </summary>
	const float SpriteLift = 0.05f;
	const float RemoveTime = 0.3f;

	readonly DisplayScheduler Scheduler;
	readonly Situation Model;
	readonly Chess2.Color ViewFrom;
	readonly Dictionary<Piece, PieceView> Pieces = new Dictionary<Piece, PieceView>();

	public BoardView(DisplayScheduler scheduler, Situation situation, Chess2.Color viewFrom)
	{
		Scheduler = scheduler;
		Model = situation;
		ViewFrom = viewFrom;

		// Pieces already on the board are shown at once; later ones come through the events.
		foreach (var pair in situation.Position.Pieces())
			Show(pair.Value, pair.Key);

		situation.PieceMoved += OnPieceMoved;
		situation.PieceAdded += OnPieceAdded;
		situation.PieceRemoved += OnPieceRemoved;
		PreDestroy += () =>
		{
			situation.PieceMoved -= OnPieceMoved;
			situation.PieceAdded -= OnPieceAdded;
			situation.PieceRemoved -= OnPieceRemoved;
		};
	}

	/// <summary>
	/// Called after each step of the game, on the game's thread. Queues a check, played after the
	/// step's changes, that the pieces shown are the ones on the board as it is now, each on its
	/// square.
	/// </summary>
	public void OnBoardUpdated()
	{
		var board = Model.Position.Pieces().ToList();
		Scheduler.Add(() =>
		{
			var onBoard = board.Select(pair => pair.Value);
			foreach (var gone in Pieces.Keys.Except(onBoard).ToList())
			{
				Pieces[gone].Destroy(false);
				Pieces.Remove(gone);
			}
			foreach (var pair in board)
			{
				PieceView view;
				if (Pieces.TryGetValue(pair.Value, out view))
					MoveTo(view, pair.Key);
				else
					Show(pair.Value, pair.Key);
			}
			return 0;
		});
	}

	void Show(Piece piece, Square at)
	{
		var view = new PieceView(piece, ViewFrom);
		view.Show(PieceView.Viewer.Traditional, true);
		view.Parent(this);
		MoveTo(view, at);
		Pieces[piece] = view;
	}

	void OnPieceMoved(Piece piece, Square from, Square to)
	{
		var item = new ScheduledItem();
		item.Play = () =>
		{
			var view = Pieces[piece].gameObject;
			var end = MoveTo(view.transform.localPosition, to);
			if (Scheduler.Instant)
			{
				view.transform.localPosition = end;
				return 0;
			}

			var time = SpeedTime(end - view.transform.localPosition);
			item.Sound(SoundBanks.GamePiecePickUp, view, 0);
			item.Animation(view.transform, "localPosition", end, time, false);
			item.Sound(SoundBanks.GamePieceDown, view, time);
			return time;
		};
		Scheduler.Add(item);
	}

	void OnPieceAdded(Piece piece, Square to)
	{
		Scheduler.Add(() =>
		{
			Show(piece, to);
			return 0;
		});
	}

	void OnPieceRemoved(Piece piece, Square from)
	{
		var item = new ScheduledItem();
		item.Play = () =>
		{
			PieceView view;
			// A capture held up by a duel is reported at its end, when the check after the step
			// that made it has already taken the piece off.
			if (!Pieces.TryGetValue(piece, out view)) return 0;
			Pieces.Remove(piece);
			if (Scheduler.Instant)
			{
				view.Destroy(false);
				return 0;
			}

			// The captured piece shrinks away; the sound is not on it, as it goes with it.
			item.Sound(SoundBanks.GamePiecesCaptured, null, 0);
			item.Animation(view.gameObject.transform, "localScale", Vector3.zero, RemoveTime, false);
			view.gameObject.Delayed(() => view.Destroy(false), RemoveTime);
			return RemoveTime;
		};
		Scheduler.Add(item);
	}

	/// <summary>
	/// Puts the object on the square, at the height it has.
	/// </summary>
	public static void MoveTo(VelrotoObject what, Square at)
	{
		var transform = what.gameObject.transform;
		transform.localPosition = MoveTo(transform.localPosition, at);
	}

	/// <summary>
	/// The position over the centre of the square, at the height of the given position.
	/// </summary>
	public static Vector3 MoveTo(Vector3 position, Square at)
	{
		return new Vector3((at.X - 3.5f) * SquareSize, position.y, (at.Y - 3.5f) * SquareSize);
	}

	/// <summary>
	/// A sprite of the material lying on the board, the size of a square. It starts at the centre
	/// of the board; place it with MoveTo.
	/// </summary>
	public static VelrotoObject AddBoardSprite(string material)
	{
		var sprite = new WeltaVan.Sprite(new MaterialX(material), true);
		var transform = sprite.gameObject.transform;
		transform.localScale = new Vector3(SquareSize, SquareSize, SquareSize);
		transform.localEulerAngles = new Vector3(90, 0, 0);  // flat
		transform.localPosition = new Vector3(0, SpriteLift, 0);
		return sprite;
	}

	/// <summary>
	/// The seconds a piece takes to travel delta: longer moves go faster, so one square takes about
	/// 0.22 s and a corner to corner diagonal 0.7 s.
	/// </summary>
	public static float SpeedTime(Vector3 delta)
	{
		return 0.1f * Mathf.Sqrt(delta.magnitude);
	}
}
