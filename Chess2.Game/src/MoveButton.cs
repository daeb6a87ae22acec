/// <summary>
/// The button a move is made with, as Move.RepresentativeButton() numbers it: 0 for an ordinary
/// move chosen on its square, 1 for the Two Kings pass and 2 for the whirlwind attack. The letters
/// are the same buttons on the controller.
/// </summary>
public enum MoveButton
{
	Select = 0,
	Pass = 1,
	X = Select,
	B = Pass,
	/// <summary>
	/// The whirlwind attack, which gets its own control.
	/// </summary>
	Y = 2,
}
