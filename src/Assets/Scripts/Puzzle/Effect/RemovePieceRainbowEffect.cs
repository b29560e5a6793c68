/*
 * The rainbow remove effect plays at a piece view's local position and is shown or hidden by
 * activating or deactivating its GameObject.
 */
using UnityEngine;

public class RemovePieceRainbowEffect : IPuzzleEffect
{
	private Script_SpriteStudio_Root root;

	public bool isPlaying
	{
		get { return root.AnimationCheckPlay(); }
	}

	public RemovePieceRainbowEffect()
	{
		
	}
	
	public void Init(Script_SpriteStudio_Root root)
	{
		this.root = root;
		// The effect stays inactive from creation until Play activates it.
		Release();
	}
	
	public RemovePieceRainbowEffect Play(PuzzlePiece piece)
	{
		// Only x and y come from the piece view; z is PuzzleLayer.PieceEffectOrder.
		root.transform.localPosition = new Vector3(piece.view.transform.localPosition.x, piece.view.transform.localPosition.y, PuzzleLayer.PieceEffectOrder);
		root.AnimationPlay(root.IndexGetAnimation("rainbow"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		root.gameObject.SetActive(true);
		return this;
	}
	
	public void Release()
	{
		root.gameObject.SetActive(false);
	}
}
