public static class PuzzleMissionTargetTypeExtension
{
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
