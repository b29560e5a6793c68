/// <summary>
/// State of a piece view
/// </summary>
public enum PuzzlePieceState
{
	Idle,
	Swap,
	Move,
	Teleport
}
