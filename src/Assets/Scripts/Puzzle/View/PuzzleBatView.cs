/// <summary>
/// Class that implements the bat view
/// </summary>
public class PuzzleBatView : IPuzzlePieceView
{
	// --------------------------------------------------
	// Variables
	
	private bool isHiding;

	// --------------------------------------------------
	// Functions

	/// <summary>
	/// Clears a hiding
	/// </summary>
	public override void Init(Script_SpriteStudio_Root root)
	{
		base.Init(root);
		isHiding = false;
	}

	/// <summary>
	/// Plays the "bat" animation
	/// </summary>
	public override void Show(PuzzlePiece piece, PuzzleColorType color, PuzzleCrystalType crystalType, int life, PuzzleCounterType counterType)
	{
		base.Show(piece, color, crystalType, life, counterType);

		root.AnimationPlay(root.IndexGetAnimation("bat"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);

		root.gameObject.SetActive(true);
		visible = true;
	}

	/// <summary>
	/// Makes a view invisible
	/// </summary>
	public override void Loop()
	{
		base.Loop();

		// After Hide, the view stays visible while "bat_fly" plays. It turns invisible only once
		// that animation has stopped.
		if(isHiding && !root.AnimationCheckPlay())
		{
			isHiding = false;
			visible = false;
		}
	}

	/// <summary>
	/// Hides a view after "bat_fly"
	/// </summary>
	public override void Hide()
	{
		// The object is left active so the fly-away animation can be seen.
		root.AnimationPlay(root.IndexGetAnimation("bat_fly"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		isHiding = true;
	}

	/// <summary>
	/// Releases a view
	/// </summary>
	public override void Release(PuzzlePieceManager pieceManager)
	{
		// This deactivates the object and returns it to the bat pool, which Hide never does.
		root.gameObject.SetActive(false);
		visible = false;

		pieceManager.batViewPool.Release(this);
	}
}
