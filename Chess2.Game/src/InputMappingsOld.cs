using UnityEngine;
using WeltaVan;

/// <summary>
/// Reads the Ouya pads. Player n is the engine's joystick n + 1: its O, U, Y and A buttons are
/// joystick buttons 0 to 3 and its left stick is the input manager's axes "Joy{n+1} X" and
/// "Joy{n+1} Y", right and up positive.
/// </summary>
public static class InputMappingsOld
{
	/// <summary>
	/// SELECT is the O button, OTHER is U, HELP is Y and CANCEL is A. MULTIPLE means that more
	/// than one went down in the same frame.
	/// </summary>
	public enum Button { NONE, SELECT, CANCEL, OTHER, HELP, MULTIPLE }

	/// <summary>
	/// One pad; the presses on its Backup pad count as this player's too.
	/// </summary>
	public class Player
	{
		public int OuyaPlayer;
		public Player Backup;
	}

	public static Player P1 = new Player { OuyaPlayer = 0 };
	public static Player P2 = new Player { OuyaPlayer = 1 };

	/// <summary>
	/// The player whose pad moves the cursors and fires Controls; a couch game hands it to the
	/// player on turn.
	/// </summary>
	public static Player DefaultPlayer = P1;

	/// <summary>
	/// In joystick button order: O, U, Y, A.
	/// </summary>
	static readonly Button[] PadButtons = { Button.SELECT, Button.OTHER, Button.HELP, Button.CANCEL };
	static readonly KeyCode[][] PadKeys = {
		new[] { KeyCode.Joystick1Button0, KeyCode.Joystick1Button1, KeyCode.Joystick1Button2, KeyCode.Joystick1Button3 },
		new[] { KeyCode.Joystick2Button0, KeyCode.Joystick2Button1, KeyCode.Joystick2Button2, KeyCode.Joystick2Button3 },
	};

	/// <summary>
	/// The button the player pressed in this frame: NONE when none went down, MULTIPLE when more
	/// than one did. Asking again in the same frame gives the same answer.
	/// </summary>
	public static Button GetSingleButton(Player player)
	{
		var pressed = Button.NONE;
		for (var pad = player; pad != null; pad = pad.Backup)
			for (int i = 0; i < PadButtons.Length; i++)
				if (Input.GetKeyDown(PadKeys[pad.OuyaPlayer][i]))
					pressed = pressed == Button.NONE ? PadButtons[i] : Button.MULTIPLE;
		return pressed;
	}

	/// <summary>
	/// The engine lists a pad that was unplugged with an empty name.
	/// </summary>
	public static bool IsConnected(int ouyaPlayer)
	{
		var names = Input.GetJoystickNames();
		return ouyaPlayer < names.Length && !string.IsNullOrEmpty(names[ouyaPlayer]);
	}

	/// <summary>
	/// The default player's stick past the dead zone, scaled to this frame: held fully over, it
	/// adds up to one a second.
	/// </summary>
	public static Vector2 Move()
	{
		var pad = DefaultPlayer.OuyaPlayer + 1;
		return AxisXY.Adjust(new Vector2(Input.GetAxis("Joy{0} X".FormatX(pad)), Input.GetAxis("Joy{0} Y".FormatX(pad))));
	}

	/// <summary>
	/// Whether the player chose an inverted vertical camera axis: the setting "InvertCameraY" is
	/// "TRUE". Off until the platform's settings exist.
	/// </summary>
	public static bool InvertCameraY()
	{
		var settings = Platforms.Current.Settings;
		return settings != null && settings.Get("InvertCameraY") == "TRUE";
	}

	/// <summary>
	/// The letter of the Ouya button, as the OUYAButtons/OUYA_{letter} art is named.
	/// </summary>
	public static string OuyaButton(this Button button)
	{
		switch (button)
		{
			case Button.SELECT: return "O";
			case Button.OTHER: return "U";
			case Button.HELP: return "Y";
			case Button.CANCEL: return "A";
		}
		throw new ProgrammingException("{0} is not one Ouya button".FormatX(button));
	}
}
