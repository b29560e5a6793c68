/*
 * A remove effect that plays one animation at a piece view's position. It is hidden and shown
 * through HideSetForce rather than by turning its GameObject on and off.
 */
using UnityEngine;

public class RemovePieceNormalEffect : IPuzzleEffect
{
	private Script_SpriteStudio_Root root;

	public bool isPlaying
	{
		get { return root.AnimationCheckPlay(); }
	}

	public RemovePieceNormalEffect()
	{

	}
	
	public void Init(Script_SpriteStudio_Root root)
	{
		this.root = root;
		// A new instance stays hidden until Play is called.
		Release();
	}
	
	public RemovePieceNormalEffect Play(PuzzlePiece piece)
	{
		// Uses the piece view's local x and y, with z taken from PuzzleLayer.PieceEffectOrder
		// rather than from the piece.
		root.transform.localPosition = new Vector3(piece.view.transform.localPosition.x, piece.view.transform.localPosition.y, PuzzleLayer.PieceEffectOrder);
		root.AnimationPlay(root.IndexGetAnimation("small"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		root.HideSetForce(0, false, false);
		return this;
	}
	
	public void Release()
	{
		root.HideSetForce(0, true, false);
	}
}
