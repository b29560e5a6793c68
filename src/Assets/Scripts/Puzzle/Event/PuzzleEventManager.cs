/*
 * A central set of UnityEvent channels that lets puzzle systems signal each other without holding
 * direct references. Typed UnityEvent subclasses fix each channel's arguments, and the manager
 * groups the channels into nested lists by subject. It is a plain object created with new. The
 * constructor creates every list and event, and the private setters keep those references fixed,
 * so a listener added once stays attached for the manager's lifetime.
 */
using UnityEngine;
using UnityEngine.Events;

public class PuzzlePieceEvent : UnityEvent<PuzzlePiece>
{
}

public class PuzzleCellEvent : UnityEvent<PuzzleCell>
{
}

public class PuzzleSwapEvent : UnityEvent<PuzzleCell, PuzzleCell>
{
}

/// <summary>
/// Carries a score and the world position it came from; PuzzleEffectManager shows a pop there for
/// positive scores.
/// </summary>
public class PuzzleRemoveEvent : UnityEvent<int, Vector3>
{
}

public class PuzzleTaskEvent : UnityEvent
{
}

/// <summary>
/// Takes no arguments; it is raised when the screen effect is taken and when it is given back.
/// </summary>
public class PuzzleEffectEvent : UnityEvent
{
}

public class PuzzleBoostEvent : UnityEvent<PuzzleBoostType>
{
}

public class PuzzleEventManager 
{
	public PuzzleEventManager()
	{
		piece = new PieceEventList();
		cell = new CellEventList();
		swap = new SwapEventList();
		remove = new RemoveEventList();
		task = new TaskEventList();
		effect = new EffectEventList();
		boost = new BoostEventList();
	}

	public PieceEventList piece { get; private set; }
	public CellEventList cell { get; private set; }
	public SwapEventList swap { get; private set; }
	public RemoveEventList remove { get; private set; }
	public TaskEventList task { get; private set; }
	public EffectEventList effect { get; private set; }
	public BoostEventList boost { get; private set; }
	
	/// <summary>
	/// PuzzleEffectManager listens to onRemove to start a piece's remove effect.
	/// </summary>
	public class PieceEventList
	{
		public PieceEventList()
		{
			onExplode = new PuzzlePieceEvent();
			onRemove = new PuzzlePieceEvent();
		}

		public PuzzlePieceEvent onExplode { get; private set; }
		public PuzzlePieceEvent onRemove { get; private set; }
	}
	
	public class CellEventList
	{
		public CellEventList()
		{
			onTap = new PuzzleCellEvent();
			onRemoveGlass = new PuzzleCellEvent();
			onRemoveIvy = new PuzzleCellEvent();
			onSpreadMana = new PuzzleCellEvent();
		}

		public PuzzleCellEvent onTap { get; private set; }
		public PuzzleCellEvent onRemoveGlass { get; private set; }
		public PuzzleCellEvent onRemoveIvy { get; private set; }
		public PuzzleCellEvent onSpreadMana { get; private set; }
	}
	
	public class SwapEventList
	{
		public SwapEventList()
		{
			onSwap = new PuzzleSwapEvent();
		}

		public PuzzleSwapEvent onSwap { get; private set; }
	}
	
	public class RemoveEventList
	{
		public RemoveEventList()
		{
			onSendScore = new PuzzleRemoveEvent();
		}

		public PuzzleRemoveEvent onSendScore { get; private set; }
	}
	
	public class TaskEventList
	{
		public TaskEventList()
		{
			onBegin = new PuzzleTaskEvent();
			onMove = new PuzzleTaskEvent();
			onEnd = new PuzzleTaskEvent();
		}
	
		public PuzzleTaskEvent onBegin { get; private set; }
		public PuzzleTaskEvent onMove { get; private set; }
		public PuzzleTaskEvent onEnd { get; private set; }
	}
	
	/// <summary>
	/// onPlayScreen fires from AcquirePuzzleScreenEffect only when the screen effect is free, and
	/// onStopScreen fires from ReleasePuzzleScreenEffect. A listener therefore sees the two paired
	/// for each use.
	/// </summary>
	public class EffectEventList
	{
		public EffectEventList()
		{
			onPlayScreen = new PuzzleEffectEvent();
			onStopScreen = new PuzzleEffectEvent();
		}

		public PuzzleEffectEvent onPlayScreen { get; private set; }
		public PuzzleEffectEvent onStopScreen { get; private set; }
	}
	
	public class BoostEventList
	{
		public BoostEventList()
		{
			onSelect = new PuzzleBoostEvent();
			onCancel = new PuzzleBoostEvent();
			onUse = new PuzzleBoostEvent();
		}

		public PuzzleBoostEvent onSelect { get; private set; }
		public PuzzleBoostEvent onCancel { get; private set; }
		public PuzzleBoostEvent onUse { get; private set; }
	}
	
}
