/*
 * Plays the puzzle's visual effects from pooled instances and returns each one to its pool when it
 * finishes. Init builds every pool up front and then subscribes to the piece-removal and score
 * events. After that, removing a piece starts a remove animation, and sending a positive score
 * starts a floating score number. Those effects are tracked in per-type lists, and each Loop call
 * advances the score pops and releases any effect whose animation has ended. The single screen
 * effect and the public pools are handed to other code, which must release what it takes; the
 * screen effect raises the play and stop events on the shared event manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzleEffectManager : MonoBehaviour
{
	#region Editor variables

	/// <summary>
	/// Every pool built in Init parents its instances under this transform.
	/// </summary>
	[SerializeField] private Transform gridLayerTransform;
	/// <summary>
	/// Score pop instances are moved under this canvas and placed in its rect space.
	/// </summary>
	[SerializeField] private Canvas headerCanvas;
	
	/// <summary>
	/// These six roots are shared by the one PuzzleScreenEffect built in Init, which hides them all
	/// when it is constructed.
	/// </summary>
	[SerializeField] private Script_SpriteStudio_Root magicalScreenEffectRoot;
	[SerializeField] private Script_SpriteStudio_Root wandScreenEffectRoot;
	[SerializeField] private Script_SpriteStudio_Root powderScreenEffectRoot;
	[SerializeField] private Script_SpriteStudio_Root circleScreenEffectRoot;
	[SerializeField] private Script_SpriteStudio_Root broomScreenEffectRoot;
	[SerializeField] private Script_SpriteStudio_Root clearScreenEffectRoot;
	
	[Header("Prefab")]
	
	[SerializeField] private GameObject removePieceNormalPrefab;
	[SerializeField] private GameObject removePieceCrystalPrefab;
	[SerializeField] private GameObject removePieceRainbowPrefab;
	[SerializeField] private GameObject explodingCrystalPrefab;
	[SerializeField] private GameObject explodingRainbowPrefab;
	
	[SerializeField] private GameObject aroundPrefab;
	[SerializeField] private GameObject crossLinePrefab;
	[SerializeField] private GameObject starPrefab;
	[SerializeField] private GameObject magicalLinePrefab;
	[SerializeField] private GameObject magicalStarPrefab;
	[SerializeField] private GameObject rainbowLinePrefab;
	[SerializeField] private GameObject rainbowFirePrefab;
	[SerializeField] private GameObject superMagicalPrefab;
	
	[SerializeField] private GameObject scorePopPrefab;

	#endregion
	
	/// <summary>
	/// Kept so that acquiring and releasing the screen effect can raise the effect events.
	/// </summary>
	private PuzzleEventManager eventManager;
	
	/// <summary>
	/// These lists hold the effects that are currently playing, one list per type; Loop walks them
	/// to find finished effects and return them to their pool.
	/// </summary>
	private List<RemovePieceNormalEffect> removePieceNormalEffectList;
	private List<RemovePieceCrystalEffect> removePieceCrystalEffectList;
	private List<RemovePieceRainbowEffect> removePieceRainbowEffectList;
	private List<ScorePopEffect> scorePopEffectList;
	
	/// <summary>
	/// These pools are used only by OnRemovePiece and Loop, so their instances never leave this
	/// class.
	/// </summary>
	private PuzzleEffectPool<RemovePieceNormalEffect> removePieceNormalEffectPool;
	private PuzzleEffectPool<RemovePieceCrystalEffect> removePieceCrystalEffectPool;
	private PuzzleEffectPool<RemovePieceRainbowEffect> removePieceRainbowEffectPool;
	
	/// <summary>
	/// Other code acquires from and releases to the public pools; Loop never checks or releases
	/// their instances.
	/// </summary>
	public PuzzleEffectPool<ExplodingCrystalEffect> explodingCrystalEffectPool { get; private set; }
	public PuzzleEffectPool<ExplodingRainbowEffect> explodingRainbowEffectPool { get; private set; }
	
	/// <summary>
	/// Init fills this stack with one instance, and Acquire never creates another, so while that
	/// instance is out a second Acquire gets null.
	/// </summary>
	private Stack<PuzzleScreenEffect> puzzleScreenEffectPool;
	
	public PuzzleEffectPool<AroundEffect> aroundEffectPool { get; private set; }
	public PuzzleEffectPool<CrossLineEffect> crossLineEffectPool { get; private set; }
	public PuzzleEffectPool<StarEffect> starEffectPool { get; private set; }
	public PuzzleEffectPool<MagicalLineEffect> magicalLineEffectPool { get; private set; }
	public PuzzleEffectPool<MagicalStarEffect> magicalStarEffectPool { get; private set; }
	public PuzzleEffectPool<RainbowLineEffect> rainbowLineEffectPool { get; private set; }
	public PuzzleEffectPool<RainbowFireEffect> rainbowFireEffectPool { get; private set; }
	public PuzzleEffectPool<SuperMagicalEffect> superMagicalEffectPool { get; private set; }

	/// <summary>
	/// Score pops are MonoBehaviours with their own Init, so they use a plain stack rather than
	/// PuzzleEffectPool, which needs a parameterless constructor and a sprite root.
	/// </summary>
	private Stack<ScorePopEffect> scorePopEffectPool;

	/// <summary>
	/// This must run once before Loop runs or any subscribed event fires, because every list and
	/// pool is null until here. The serialized prefabs and roots must already be assigned, since
	/// the pools instantiate them right away.
	/// </summary>
	public void Init(PuzzleEventManager eventManager)
	{
		this.eventManager = eventManager;
		
		removePieceNormalEffectList = new List<RemovePieceNormalEffect>();
		removePieceCrystalEffectList = new List<RemovePieceCrystalEffect>();
		removePieceRainbowEffectList = new List<RemovePieceRainbowEffect>();
		scorePopEffectList = new List<ScorePopEffect>();
		
		// These sizes only set how many instances are made in advance. Acquire creates a new
		// instance when a pool is empty, so a burst of more than 20 normal removals still plays,
		// and the pool keeps the extra instances once they are released.
		removePieceNormalEffectPool = new PuzzleEffectPool<RemovePieceNormalEffect>(gridLayerTransform, removePieceNormalPrefab, 20);
		removePieceCrystalEffectPool = new PuzzleEffectPool<RemovePieceCrystalEffect>(gridLayerTransform, removePieceCrystalPrefab, 40);
		removePieceRainbowEffectPool = new PuzzleEffectPool<RemovePieceRainbowEffect>(gridLayerTransform, removePieceRainbowPrefab, 1);
		explodingCrystalEffectPool = new PuzzleEffectPool<ExplodingCrystalEffect>(gridLayerTransform, explodingCrystalPrefab, 2);
		explodingRainbowEffectPool = new PuzzleEffectPool<ExplodingRainbowEffect>(gridLayerTransform, explodingRainbowPrefab, 1);
		
		aroundEffectPool = new PuzzleEffectPool<AroundEffect>(gridLayerTransform, aroundPrefab, 1);
		crossLineEffectPool = new PuzzleEffectPool<CrossLineEffect>(gridLayerTransform, crossLinePrefab, 8);
		starEffectPool = new PuzzleEffectPool<StarEffect>(gridLayerTransform, starPrefab, 4);
		magicalLineEffectPool = new PuzzleEffectPool<MagicalLineEffect>(gridLayerTransform, magicalLinePrefab, 10);
		magicalStarEffectPool = new PuzzleEffectPool<MagicalStarEffect>(gridLayerTransform, magicalStarPrefab, 10);
		rainbowLineEffectPool = new PuzzleEffectPool<RainbowLineEffect>(gridLayerTransform, rainbowLinePrefab, 20);
		rainbowFireEffectPool = new PuzzleEffectPool<RainbowFireEffect>(gridLayerTransform, rainbowFirePrefab, 6);
		superMagicalEffectPool = new PuzzleEffectPool<SuperMagicalEffect>(gridLayerTransform, superMagicalPrefab, 1);
		
		puzzleScreenEffectPool = new Stack<PuzzleScreenEffect>();
		
		scorePopEffectPool = new Stack<ScorePopEffect>();

		puzzleScreenEffectPool.Push(CreatePuzzleScreenEffect());

		// Forty score pops are made up front; AcquireScorePopEffect makes more when all of them
		// are in use.
		for (var i = 0; i < 40; i++)
		{
			scorePopEffectPool.Push(CreateScorePopEffect());
		}

		// Subscribing last means no handler can run before the lists and pools above exist.
		eventManager.piece.onRemove.AddListener(OnRemovePiece);
		eventManager.remove.onSendScore.AddListener(OnSendScore);
	}
	
	/// <summary>
	/// Only Normal and Crystal pieces get a remove effect here, and the piece's effectType, not its
	/// type, picks the pool. Any other piece type, or an effectType not listed, plays nothing.
	/// </summary>
	private void OnRemovePiece(PuzzlePiece piece)
	{
		if (piece.type == PuzzlePieceType.Normal || piece.type == PuzzlePieceType.Crystal)
		{
			switch (piece.effectType)
			{
				case PuzzleRemoveEffectType.Normal:
					// Play returns the effect itself, so it can go straight into the list that
					// Loop polls.
					removePieceNormalEffectList.Add(removePieceNormalEffectPool.Acquire().Play(piece));
					break;
				case PuzzleRemoveEffectType.Crystal:
					removePieceCrystalEffectList.Add(removePieceCrystalEffectPool.Acquire().Play(piece));
					break;
				case PuzzleRemoveEffectType.Rainbow:
					removePieceRainbowEffectList.Add(removePieceRainbowEffectPool.Acquire().Play(piece));
					break;
			}
		}
	}

	private void OnSendScore(int score, Vector3 worldPosition)
	{
		// A score of zero or less shows no pop, for example a removal worth 0 points.
		if (score <= 0)
		{
			return;
		}
		
		var effect = AcquireScorePopEffect();
		effect.Play(score, worldPosition);
		scorePopEffectList.Add(effect);
	}

	/// <summary>
	/// Each list is walked from the end so that RemoveAt(i) only shifts entries already visited;
	/// walking forward would skip the entry after each removal. Remove effects finish when their
	/// animation stops, but score pops are advanced one step per call here, so their 30-step motion
	/// runs at the rate Loop is called.
	/// </summary>
	public void Loop()
	{
		for (var i = removePieceNormalEffectList.Count - 1; i >= 0; i--)
		{
			var effect = removePieceNormalEffectList[i];
			if (effect.isPlaying == false)
			{
				removePieceNormalEffectPool.Release(effect);
				removePieceNormalEffectList.RemoveAt(i);
			}
		}
		
		for (var i = removePieceCrystalEffectList.Count - 1; i >= 0; i--)
		{
			var effect = removePieceCrystalEffectList[i];
			if (effect.isPlaying == false)
			{
				removePieceCrystalEffectPool.Release(effect);
				removePieceCrystalEffectList.RemoveAt(i);
			}
		}
		
		for (var i = removePieceRainbowEffectList.Count - 1; i >= 0; i--)
		{
			var effect = removePieceRainbowEffectList[i];
			if (effect.isPlaying == false)
			{
				removePieceRainbowEffectPool.Release(effect);
				removePieceRainbowEffectList.RemoveAt(i);
			}
		}
		
		for (var i = scorePopEffectList.Count - 1; i >= 0; i--)
		{
			var effect = scorePopEffectList[i];
			if (effect.isPlaying)
			{
				effect.Loop();
			}
			else
			{
				ReleaseScorePopEffect(effect);
				scorePopEffectList.RemoveAt(i);
			}
		}
	}

	private PuzzleScreenEffect CreatePuzzleScreenEffect()
	{
		return new PuzzleScreenEffect(magicalScreenEffectRoot, wandScreenEffectRoot, powderScreenEffectRoot, circleScreenEffectRoot, broomScreenEffectRoot, clearScreenEffectRoot);
	}

	/// <summary>
	/// Returns null, without raising onPlayScreen, when the single screen effect is already taken.
	/// Callers must check for null and hand the effect back through ReleasePuzzleScreenEffect.
	/// </summary>
	public PuzzleScreenEffect AcquirePuzzleScreenEffect()
	{
		if (puzzleScreenEffectPool.Count > 0)
		{
			eventManager.effect.onPlayScreen.Invoke();
			return puzzleScreenEffectPool.Pop();
		}
		return null;
	}

	/// <summary>
	/// Hides the effect's last played root, makes the effect available again and raises
	/// onStopScreen.
	/// </summary>
	public void ReleasePuzzleScreenEffect(PuzzleScreenEffect effect)
	{
		effect.Release();
		puzzleScreenEffectPool.Push(effect);
		eventManager.effect.onStopScreen.Invoke();
	}

	private ScorePopEffect CreateScorePopEffect()
	{
		// The instance is created without a parent; Init then moves it under the header canvas and
		// hides it.
		var effect = Instantiate(scorePopPrefab).GetComponent<ScorePopEffect>();
		effect.Init(headerCanvas);
		return effect;
	}
	
	private ScorePopEffect AcquireScorePopEffect()
	{
		if (scorePopEffectPool.Count > 0)
		{
			return scorePopEffectPool.Pop();
		}
		return CreateScorePopEffect();
	}
	
	private void ReleaseScorePopEffect(ScorePopEffect effect)
	{
		scorePopEffectPool.Push(effect);
	}
}
