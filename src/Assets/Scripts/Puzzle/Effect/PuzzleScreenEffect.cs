/*
 * Wraps six sprite animation roots for screen effects and keeps all of them hidden until a Play
 * method picks one. Each Play method stores its root in the shared root field, may move it, starts
 * one named animation and shows it. Because of this, isPlaying and Release always act on the most
 * recently played root. Callers get this object from PuzzleEffectManager, play an effect, and hand
 * the object back so that Release can hide that root.
 */
using UnityEngine;

public class PuzzleScreenEffect
{
	private Script_SpriteStudio_Root magicalScreenEffectRoot;
	private Script_SpriteStudio_Root wandScreenEffectRoot;
	private Script_SpriteStudio_Root powderScreenEffectRoot;
	private Script_SpriteStudio_Root circleScreenEffectRoot;
	private Script_SpriteStudio_Root broomScreenEffectRoot;
	private Script_SpriteStudio_Root clearScreenEffectRoot;

	/// <summary>
	/// Null until the first Play call; isPlaying and Release both read it.
	/// </summary>
	private Script_SpriteStudio_Root root;
	
	public bool isPlaying
	{
		get { return root.AnimationCheckPlay(); }
	}
	
	public PuzzleScreenEffect(Script_SpriteStudio_Root magicalScreenEffectRoot, Script_SpriteStudio_Root wandScreenEffectRoot, Script_SpriteStudio_Root powderScreenEffectRoot, Script_SpriteStudio_Root circleScreenEffectRoot, Script_SpriteStudio_Root broomScreenEffectRoot, Script_SpriteStudio_Root clearScreenEffectRoot)
	{
		this.magicalScreenEffectRoot = magicalScreenEffectRoot;
		this.wandScreenEffectRoot = wandScreenEffectRoot;
		this.powderScreenEffectRoot = powderScreenEffectRoot;
		this.circleScreenEffectRoot = circleScreenEffectRoot;
		this.broomScreenEffectRoot = broomScreenEffectRoot;
		this.clearScreenEffectRoot = clearScreenEffectRoot;
		
		// All roots start hidden so that none of them shows before a Play call.
		magicalScreenEffectRoot.gameObject.SetActive(false);
		wandScreenEffectRoot.gameObject.SetActive(false);
		powderScreenEffectRoot.gameObject.SetActive(false);
		circleScreenEffectRoot.gameObject.SetActive(false);
		broomScreenEffectRoot.gameObject.SetActive(false);
		clearScreenEffectRoot.gameObject.SetActive(false);
	}

	/// <summary>
	/// The piece color picks the animation; White and any color not listed fall through to the
	/// default case and play the same animation.
	/// </summary>
	public void PlayMagicalEffect(PuzzleColorType color)
	{
		root = magicalScreenEffectRoot;
		switch (color)
		{
			case PuzzleColorType.Pink: root.AnimationPlay(root.IndexGetAnimation("flat"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue); break;
			case PuzzleColorType.Yellow: root.AnimationPlay(root.IndexGetAnimation("muffin"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue); break;
			case PuzzleColorType.Green: root.AnimationPlay(root.IndexGetAnimation("teruteru"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue); break;
			case PuzzleColorType.Blue: root.AnimationPlay(root.IndexGetAnimation("milk"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue); break;
			case PuzzleColorType.Black: root.AnimationPlay(root.IndexGetAnimation("hanamaru"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue); break;
			case PuzzleColorType.White:
			default: root.AnimationPlay(root.IndexGetAnimation("chum"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue); break;
		}
		root.gameObject.SetActive(true);
	}

	public void PlayWandEffect(PuzzleCell cell)
	{
		root = wandScreenEffectRoot;
		// Only the cell's world x and y are copied; z is set to 0 whatever the cell's depth.
		root.transform.position = new Vector3(cell.transform.position.x, cell.transform.position.y, 0f);
		root.AnimationPlay(root.IndexGetAnimation("wand"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		root.gameObject.SetActive(true);
	}

	public void PlayPowderEffect(PuzzleCell cell)
	{
		root = powderScreenEffectRoot;
		root.transform.position = new Vector3(cell.transform.position.x, cell.transform.position.y, 0f);
		root.AnimationPlay(root.IndexGetAnimation("powder"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		root.gameObject.SetActive(true);
	}

	/// <summary>
	/// The circle and clear effects are not moved; they play wherever their root already sits.
	/// </summary>
	public void PlayCircleEffect()
	{
		root = circleScreenEffectRoot;
		root.AnimationPlay(root.IndexGetAnimation("magiccircle"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		root.gameObject.SetActive(true);
	}

	public void PlayBroomEffect(PuzzleCell source, PuzzleCell target)
	{
		root = broomScreenEffectRoot;
		// Places the root halfway between the two cells. A source at x 2 and a target at x 6 give
		// 2 + (6 - 2) / 2 = 4, and y is worked out the same way, with z set to 0.
		root.transform.position = new Vector3(source.transform.position.x + (target.transform.position.x - source.transform.position.x) / 2, source.transform.position.y + (target.transform.position.y - source.transform.position.y) / 2, 0f);
		root.AnimationPlay(root.IndexGetAnimation("broom"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		root.gameObject.SetActive(true);
	}

	public void PlayClearEffect()
	{
		root = clearScreenEffectRoot;
		root.AnimationPlay(root.IndexGetAnimation("clear"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		root.gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides only the root from the latest Play call; roots played earlier are left as they are.
	/// </summary>
	public void Release()
	{
		root.gameObject.SetActive(false);
	}
}
