/*
 * Replaces the system pointer with textures drawn during the GUI pass. Setting Primary or
 * Secondary hides the OS cursor and, on first use, creates a persistent host object. Each OnGUI
 * then grows the active cursor (Secondary if set, else Primary) toward full size and shrinks the
 * previously shown one toward zero. A cursor whose Scale is left at 0 grows in over half a second,
 * since dV is twice the frame time.
 */
using System;
using UnityEngine;
using WeltaVan;
using Event = UnityEngine.Event;

public class CursorManager : VelrotoBehavior
{
	public class Cursor
	{
		public Texture2D Texture;
		public Vector2 Hotspot;
		public float RotationSpeed;
		public float Rotation;
		public float Scale;
	}

	static Cursor _Primary;
	static Cursor _Secondary;
	static Cursor _Cache;
	static CursorManager Instance;

	static public Cursor Primary
	{
		set
		{
			_Primary = value;
			SetCursor(value);
		}
	}

	static public Cursor Secondary
	{
		set
		{
			// Clearing Secondary keeps it in _Cache so it shrinks away as Primary returns; setting
			// one caches Primary so that Primary shrinks out instead.
			if (value == null)
			{
				_Cache = _Secondary;
			}
			else
			{
				_Cache = _Primary;
			}
			_Secondary = value;
			SetCursor(value);
		}
	}

	static void SetCursor(Cursor cursor)
	{
		if (Instance == null)
		{
			VelrotoObject cursorObj = new VelrotoObject();
			Instance = cursorObj.gameObject.AddComponent<CursorManager>();
			cursorObj.gameObject.name = "Cursor";
			cursorObj.DontDestroyOnLoad();
		}
		Screen.showCursor = false;
	}

	static void _Draw(Cursor cursor)
	{
		if (cursor != null)
		{
			Vector2 mousePos = Event.current.mousePosition;
			// The hotspot is scaled so the same point of the texture stays under the mouse; for
			// example, hotspot (8,8) at scale 0.5 shifts the draw by (4,4).
			Vector2 pos = mousePos - cursor.Hotspot * cursor.Scale;

			cursor.Rotation += cursor.RotationSpeed * Time.deltaTime;
			// Rotation accumulates each frame and is undone after drawing, so later GUI calls are
			// not rotated.
			GUIUtility.RotateAroundPivot(cursor.Rotation, mousePos);

			GUI.DrawTexture(new Rect(pos.x, pos.y, cursor.Texture.width * cursor.Scale, cursor.Texture.height * cursor.Scale), cursor.Texture);

			GUIUtility.RotateAroundPivot(cursor.Rotation * -1, mousePos);
		}
	}

	void OnGUI()
	{
		Vector2 mousePos = Event.current.mousePosition;
		Cursor cursor = _Secondary == null ? _Primary : _Secondary;
		float dV = Time.deltaTime * 2;
		if (cursor != null) cursor.Scale = Math.Min(1, cursor.Scale + dV);
		_Draw(cursor);
		if (_Cache != null) _Cache.Scale = Math.Max(0, _Cache.Scale - dV);
		_Draw(_Cache);
	}
}
