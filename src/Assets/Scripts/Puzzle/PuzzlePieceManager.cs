/*
 * Creates, recycles and updates every puzzle piece. Each new piece comes from a stack of retired
 * PuzzlePiece objects or is constructed fresh, gets a view from one of seven per-kind view pools,
 * and is added to the active list. Loop either advances each active piece or, once it no longer
 * exists (not alive and its view no longer visible), frees its cell, returns its view to its pool
 * and pushes the piece back on the stack. Init must run before any other method, since it builds
 * the color list, both collections and all the pools.
 */
using System.Collections.Generic;

/// <summary>
/// Class that implements the piece manager
/// </summary>
public class PuzzlePieceManager : UnityEngine.MonoBehaviour
{
	// --------------------------------------------------
	// Variables

	[UnityEngine.SerializeField]
	private UnityEngine.Transform gridLayerTransform = null;
	/// <summary>
	/// Each prefab backs exactly one view pool built in Init; all instances are parented under
	/// gridLayerTransform.
	/// </summary>
	[UnityEngine.Header("Prefab")]
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject piecePrefab = null;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject crystalPrefab = null;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject batPrefab = null;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject spiderPrefab = null;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject stonePrefab = null;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject counterPrefab = null;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject featherPrefab = null;

	/// <summary>
	/// Captured in Init and handed to every PuzzlePiece constructed in AcquirePiece.
	/// </summary>
	private PuzzleEventManager eventManager;
	private PuzzleGrid grid;
	private PuzzleSoundManager soundManager;

	/// <summary>
	/// Colors that random normal pieces draw from; GetRandomColor needs at least one entry, or
	/// indexing colors[0] fails.
	/// </summary>
	private List<PuzzleColorType> colors;
	/// <summary>
	/// Probability compared against Random.value in GenerateRandomPiece; a bat is made when the
	/// roll is below it, so 0 means never.
	/// </summary>
	private float batRate;
	private PuzzleFeatherRegulator featherRegulator;

	/// <summary>
	/// Pieces handed out and not yet retired; Loop walks this list every frame.
	/// </summary>
	private List<PuzzlePiece> activePieceList;
	private Stack<PuzzlePiece> inactivePiecePool;

	// --------------------------------------------------
	// Properties

	/// <summary>
	/// Returns a normal view pool
	/// </summary>
	public PuzzlePieceViewPool<PuzzleNormalView> normalViewPool
	{ get; private set; }

	/// <summary>
	/// Returns a crystal view pool
	/// </summary>
	public PuzzlePieceViewPool<PuzzleCrystalView> crystalViewPool
	{ get; private set; }

	/// <summary>
	/// Returns a bat view pool
	/// </summary>
	public PuzzlePieceViewPool<PuzzleBatView> batViewPool
	{ get; private set; }

	/// <summary>
	/// Returns a spider view pool
	/// </summary>
	public PuzzlePieceViewPool<PuzzleSpiderView> spiderViewPool
	{ get; private set; }

	/// <summary>
	/// Returns a stone view pool
	/// </summary>
	public PuzzlePieceViewPool<PuzzleStoneView> stoneViewPool
	{ get; private set; }

	/// <summary>
	/// Returns a counter view pool
	/// </summary>
	public PuzzlePieceViewPool<PuzzleCounterView> counterViewPool
	{ get; private set; }

	/// <summary>
	/// Returns a feather view pool
	/// </summary>
	public PuzzlePieceViewPool<PuzzleFeatherView> featherViewPool
	{ get; private set; }

	// --------------------------------------------------
	// Functions

	/// <summary>
	/// Initializes a piece manager
	/// </summary>
	public void Init(PuzzleEventManager eventManager, PuzzleGrid grid, PuzzleSoundManager soundManager, PuzzleJSON json, PuzzleFeatherRegulator featherRegulator)
	{
		this.eventManager = eventManager;
		this.grid = grid;
		this.soundManager = soundManager;

		colors = new List<PuzzleColorType>();
		// Only the first colorCount ids are read, and each id is shifted by one before conversion,
		// so id 0 becomes enum value 1.
		for(int i = 0; i < json.colorCount; i++)
		{ colors.Add(GameExtensions.ToEnum<PuzzleColorType>(json.colorIdList[i] + 1)); }

		batRate = json.stonePortion;
		this.featherRegulator = featherRegulator;

		activePieceList = new List<PuzzlePiece>();
		inactivePiecePool = new Stack<PuzzlePiece>();

		normalViewPool = new PuzzlePieceViewPool<PuzzleNormalView>(gridLayerTransform, piecePrefab);
		crystalViewPool = new PuzzlePieceViewPool<PuzzleCrystalView>(gridLayerTransform, crystalPrefab);
		batViewPool = new PuzzlePieceViewPool<PuzzleBatView>(gridLayerTransform, batPrefab);
		spiderViewPool = new PuzzlePieceViewPool<PuzzleSpiderView>(gridLayerTransform, spiderPrefab);
		stoneViewPool = new PuzzlePieceViewPool<PuzzleStoneView>(gridLayerTransform, stonePrefab);
		counterViewPool = new PuzzlePieceViewPool<PuzzleCounterView>(gridLayerTransform, counterPrefab);
		featherViewPool = new PuzzlePieceViewPool<PuzzleFeatherView>(gridLayerTransform, featherPrefab);

		// Only crystal views are created ahead of time; the other pools create views on demand in
		// Acquire.
		crystalViewPool.Preload(40);
	}

	/// <summary>
	/// Returns an active piece
	/// </summary>
	private PuzzlePiece AcquirePiece()
	{
		PuzzlePiece piece;

		// A reused piece keeps stale fields until its caller runs Init, which every Create method
		// here does right away.
		if(inactivePiecePool.Count > 0)
		{ piece = inactivePiecePool.Pop(); }
		else
		{ piece = new PuzzlePiece(this, eventManager, grid, soundManager); }

		activePieceList.Add(piece);

		return piece;
	}

	/// <summary>
	/// Calls every piece's loop
	/// </summary>
	public void Loop()
	{
		// Walks backwards so RemoveAt(i) only shifts entries that were already visited.
		for(int i = activePieceList.Count - 1; i >= 0; i--)
		{
			PuzzlePiece piece = activePieceList[i];

			// A removed piece still exists while its view stays visible, so it keeps looping until
			// its hide animation or delay ends.
			if(piece.exists)
			{ piece.Loop(); }
			else
			{
				// Release clears the grid cell only if it still points at this piece, then returns
				// the view to its pool before the piece is stacked for reuse.
				piece.Release();
				activePieceList.RemoveAt(i);

				inactivePiecePool.Push(piece);
			}
		}
	}

	/// <summary>
	/// Returns a random color type
	/// </summary>
	public PuzzleColorType GetRandomColor()
	{ return colors[UnityEngine.Random.Range(0, colors.Count)]; }

	/// <summary>
	/// Returns a random piece
	/// </summary>
	public PuzzlePiece GenerateRandomPiece()
	{
		// Feathers take priority whenever the regulator asks; otherwise a bat comes with
		// probability batRate (0.1 gives about one in ten), and the rest are normal pieces.
		if(featherRegulator.ShouldCreateFeather())
		{ return CreateFeather(); }
		else if(UnityEngine.Random.value < batRate)
		{ return CreateObstacle(PuzzleObstacleType.Bat, 1, PuzzleCounterType.None); }
		else
		{ return CreateNormal(GetRandomColor()); }
	}

	/// <summary>
	/// Returns a new active normal piece
	/// </summary>
	public PuzzlePiece CreateNormal(PuzzleColorType color)
	{
		PuzzlePiece piece = AcquirePiece();
		piece.Init(normalViewPool.Acquire(), PuzzlePieceType.Normal, color, PuzzleCrystalType.None, PuzzleObstacleType.None, 1, 0, PuzzleCounterType.None);
		return piece;
	}

	/// <summary>
	/// Returns a new active crystal piece
	/// </summary>
	public PuzzlePiece CreateCrystal(PuzzleColorType color, PuzzleCrystalType crystalType, int power)
	{
		PuzzlePiece piece = AcquirePiece();
		piece.Init(crystalViewPool.Acquire(), PuzzlePieceType.Crystal, color, crystalType, PuzzleObstacleType.None, 1, power, PuzzleCounterType.None);
		return piece;
	}

	/// <summary>
	/// Returns a new active obstacle piece
	/// </summary>
	public PuzzlePiece CreateObstacle(PuzzleObstacleType obstacleType, int life, PuzzleCounterType counterType)
	{
		PuzzlePiece piece = AcquirePiece();

		// Spider and bat always get life 1; stone and counter clamp life to at least 1, so 0
		// becomes 1 and 3 stays 3. Any other type, including None, falls through to a bat, and
		// counterType is used only for counters.
		switch(obstacleType)
		{
			case PuzzleObstacleType.Spider:
				piece.Init(spiderViewPool.Acquire(), PuzzlePieceType.Obstacle, PuzzleColorType.None, PuzzleCrystalType.None, PuzzleObstacleType.Spider, 1, 0, PuzzleCounterType.None);
				break;
			case PuzzleObstacleType.Stone:
				piece.Init(stoneViewPool.Acquire(), PuzzlePieceType.Obstacle, PuzzleColorType.None, PuzzleCrystalType.None, PuzzleObstacleType.Stone, UnityEngine.Mathf.Max(1, life), 0, PuzzleCounterType.None);
				break;
			case PuzzleObstacleType.Counter:
				piece.Init(counterViewPool.Acquire(), PuzzlePieceType.Obstacle, PuzzleColorType.None, PuzzleCrystalType.None, PuzzleObstacleType.Counter, UnityEngine.Mathf.Max(1, life), 0, counterType);
				break;
			default:
				piece.Init(batViewPool.Acquire(), PuzzlePieceType.Obstacle, PuzzleColorType.None, PuzzleCrystalType.None, PuzzleObstacleType.Bat, 1, 0, PuzzleCounterType.None);
				break;
		}

		return piece;
	}

	/// <summary>
	/// Returns a new active feather piece
	/// </summary>
	public PuzzlePiece CreateFeather()
	{
		PuzzlePiece piece = AcquirePiece();
		piece.Init(featherViewPool.Acquire(), PuzzlePieceType.Feather, PuzzleColorType.None, PuzzleCrystalType.None, PuzzleObstacleType.None, 1, 0, PuzzleCounterType.None);
		// Reported after Init so the regulator counts only feathers that were actually built.
		featherRegulator.OnCreateFeather();
		return piece;
	}
}
