/// <summary>
/// Class that implements the counter view
/// </summary>
public class PuzzleCounterView : IPuzzlePieceView
{
	// --------------------------------------------------
	// Variables

	private ImageCounter counter;
	/// <summary>
	/// Frames left before visible turns false after Hide; 0 means no countdown is running.
	/// </summary>
	private int hidingDelay;

	// --------------------------------------------------
	// Functions

	/// <summary>
	/// Clears a hiding delay
	/// </summary>
	public override void Init(Script_SpriteStudio_Root root)
	{
		base.Init(root);

		// Pooled counter views stay inactive until Show.
		root.gameObject.SetActive(false);

		hidingDelay = 0;
		counter = root.GetComponentInChildren<ImageCounter>();
	}

	/// <summary>
	/// Plays a counter type animation
	/// </summary>
	public override void Show(PuzzlePiece piece, PuzzleColorType color, PuzzleCrystalType crystalType, int life, PuzzleCounterType counterType)
	{
		base.Show(piece, color, crystalType, life, counterType);
	
		// Each counter kind picks its own animation; any other kind, including None, uses the
		// default one.
		switch(counterType)
		{
			case PuzzleCounterType.SuperStar:
				root.AnimationPlay(root.IndexGetAnimation("ff"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
				break;
			case PuzzleCounterType.LargeVLine:
				root.AnimationPlay(root.IndexGetAnimation("la2"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
				break;
			case PuzzleCounterType.LargeHLine:
				root.AnimationPlay(root.IndexGetAnimation("la1"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
				break;
			case PuzzleCounterType.LargeCross:
				root.AnimationPlay(root.IndexGetAnimation("ca"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
				break;
			case PuzzleCounterType.LargeAround:
				root.AnimationPlay(root.IndexGetAnimation("aa"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
				break;
			case PuzzleCounterType.SuperMagical:
				root.AnimationPlay(root.IndexGetAnimation("mm"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
				break;
			case PuzzleCounterType.SuperRainbow:
				root.AnimationPlay(root.IndexGetAnimation("rr"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
				break;
			default:
				root.AnimationPlay(root.IndexGetAnimation("cc"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
				break;
		}
		root.gameObject.SetActive(true);

		// Shows the remaining life; Damage keeps it current after each hit.
		counter.value = life;

		hidingDelay = 0;

		visible = true;
	}

	/// <summary>
	/// Makes a view invisible
	/// </summary>
	public override void Loop()
	{
		base.Loop();

		// Hide sets 20, so visible turns false on the 20th Loop after hiding; for a dead piece
		// that makes exists false, and the manager then releases it.
		if(hidingDelay > 0)
		{
			hidingDelay--;

			if(hidingDelay <= 0)
			{ visible = false; }
		}
	}

	/// <summary>
	/// Hides a view and becomes invisible after a delay
	/// </summary>
	public override void Hide()
	{
		// The object vanishes at once, but visible stays true during the delay, which keeps the
		// piece in the manager's active list.
		root.gameObject.SetActive(false);
		hidingDelay = 20;
	}

	/// <summary>
	/// Sets a text to an actual life
	/// </summary>
	public override void Damage(int life)
	{ counter.value = life; }

	/// <summary>
	/// Releases a view
	/// </summary>
	public override void Release(PuzzlePieceManager pieceManager)
	{
		// Resets the delay so a reused view does not finish an old countdown.
		root.gameObject.SetActive(false);
		hidingDelay = 0;
		visible = false;

		pieceManager.counterViewPool.Release(this);
	}
}
