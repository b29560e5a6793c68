// What a mission counts (colors are the stage file's target ids 0..5)
public enum PuzzleMissionTargetType
{
	White = 0,
	Pink = 1,
	Yellow = 2,
	Green = 3,
	Blue = 4,
	Black = 5,
	/// <summary>
	/// These values follow on from Black, so Feather is 6, Glass 7, Mana 8, Stone 9 and None 10.
	/// PuzzleMissionElement uses 6 to 9 as sprite indexes.
	/// </summary>
	Feather,
	Glass,
	Mana,
	Stone,
	None
}

public static class PuzzleMissionTargetTypeExtension
{
	/// <summary>
	/// Only the six color targets map to a color. Feather, Glass, Mana, Stone and None return
	/// PuzzleColorType.None.
	/// </summary>
	public static PuzzleColorType ToColorType(this PuzzleMissionTargetType type) {
		switch (type) {
		case PuzzleMissionTargetType.White:  return PuzzleColorType.White;
		case PuzzleMissionTargetType.Pink:   return PuzzleColorType.Pink;
		case PuzzleMissionTargetType.Yellow: return PuzzleColorType.Yellow;
		case PuzzleMissionTargetType.Green:  return PuzzleColorType.Green;
		case PuzzleMissionTargetType.Blue:   return PuzzleColorType.Blue;
		case PuzzleMissionTargetType.Black:  return PuzzleColorType.Black;
		default: return PuzzleColorType.None;
		}
	}
}
