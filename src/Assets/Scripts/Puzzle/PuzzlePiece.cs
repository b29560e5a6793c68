/// <summary>
/// Class that implements the piece
/// </summary>
public class PuzzlePiece : IPuzzleRemovable
{
	// --------------------------------------------------
	// Variables

	private PuzzlePieceManager pieceManager;
	private PuzzleEventManager eventManager;
	private PuzzleGrid grid;
	private PuzzleSoundManager soundManager;

	public safeint predictedLife;
	public safeint actualLife;
	private safeint power;
	private safeint score;

	// --------------------------------------------------
	// Constructors

	public PuzzlePiece(PuzzlePieceManager pieceManager, PuzzleEventManager eventManager, PuzzleGrid grid, PuzzleSoundManager soundManager)
	{
		this.pieceManager = pieceManager;
		this.eventManager = eventManager;
		this.grid = grid;
		this.soundManager = soundManager;

		actualLife = new safeint(0);
		predictedLife = new safeint(0);
		power = new safeint(0);
		score = new safeint(0);

		effectType = PuzzleRemoveEffectType.None;
		canSpreadMana = false;
	}

	// --------------------------------------------------
	// Properties

	/// <summary>
	/// Returns or sets a view
	/// </summary>
	public IPuzzlePieceView view
	{ get; private set; }

	/// <summary>
	/// Returns or sets a type
	/// </summary>
	public PuzzlePieceType type
	{ get; private set; }

	/// <summary>
	/// Returns or sets a color type
	/// </summary>
	public PuzzleColorType color
	{ get; private set; }

	/// <summary>
	/// Returns or sets a crystal type
	/// </summary>
	public PuzzleCrystalType crystalType
	{ get; private set; }

	/// <summary>
	/// Returns or sets a obstacle type
	/// </summary>
	public PuzzleObstacleType obstacleType
	{ get; private set; }

	/// <summary>
	/// Returns or sets a counter type
	/// </summary>
	public PuzzleCounterType counterType
	{ get; private set; }

	/// <summary>
	/// Returns or sets a remove effect type
	/// </summary>
	public PuzzleRemoveEffectType effectType
	{ get; private set; }

	/// <summary>
	/// Returns or sets whether a mana can be spreaded
	/// </summary>
	public bool canSpreadMana
	{ get; private set; }

	/// <summary>
	/// Returns a column
	/// </summary>
	public int column
	{ get; private set; }

	/// <summary>
	/// Returns a row
	/// </summary>
	public int row
	{ get; private set; }

	/// <summary>
	/// Returns whether a piece is life
	/// </summary>
	public bool isAlive
	{ get { return actualLife.value > 0; }}

	/// <summary>
	/// Returns whether a piece exploded
	/// </summary>
	public bool exploded
	{ get; private set; }

	/// <summary>
	/// Returns whether a piece exists
	/// </summary>
	public bool exists
	{ get { return isAlive || view.visible; }}

	/// <summary>
	/// Returns whether a piece can be swapped
	/// </summary>
	public bool swappable
	{ get { return obstacleType != PuzzleObstacleType.Spider
		&& obstacleType != PuzzleObstacleType.Stone
		&& obstacleType != PuzzleObstacleType.Counter; }}

	/// <summary>
	/// Returns whether a piece can be dropped
	/// </summary>
	public bool droppable
	{ get { return swappable
		&& !view.moving
		&& actualLife.value > 0
		&& predictedLife.value == actualLife.value;
	}}

	/// <summary>
	/// Returns whether a piece can be matched
	/// </summary>
	public bool matchable
	{ get { return !view.moving && markable; }}

	/// <summary>
	/// Returns the power of a crystal
	/// </summary>
	public int crystalPower
	{ get { return power.value; }}

	/// <summary>
	/// Returns whether a piece can be marked
	/// </summary>
	public bool markable
	{ get { return predictedLife.value > 0 && type != PuzzlePieceType.Feather; }}

	/// <summary>
	/// Returns whether a piece can be mutated
	/// </summary>
	public bool mutatable
	{ get { return type == PuzzlePieceType.Normal; }}

	// --------------------------------------------------
	// Functions

	/// <summary>
	/// Initializes a view, type, color type and current state
	/// </summary>
	public void Init(IPuzzlePieceView view, PuzzlePieceType type, PuzzleColorType color, PuzzleCrystalType crystalType, PuzzleObstacleType obstacleType, int life, int power, PuzzleCounterType counterType)
	{
		this.view = view;
		this.type = type;
		this.color = color;
		this.crystalType = crystalType;
		this.obstacleType = obstacleType;
		this.counterType = counterType;

		predictedLife.value = life;
		actualLife.value = life;
		this.power.value = power;
		score.value = 0;
		exploded = false;
	}

	/// <summary>
	/// Adds a view and makes it appear
	/// </summary>
	public void Add(PuzzleCell cell, float offset = 0f)
	{
		Allocate(cell);

		view.Show(this, color, crystalType, actualLife.value, counterType);
		view.Idle(cell, offset);

		if(offset > 0f)
		{ view.Move(cell, true); }
	}

	/// <summary>
	/// Allocates a cell
	/// </summary>
	public void Allocate(PuzzleCell target)
	{
		Deallocate();

		column = target.column;
		row = target.row;
		target.piece = this;
	}

	/// <summary>
	/// Deallocate a cell
	/// </summary>
	private void Deallocate()
	{
		PuzzleCell cell = grid[column, row];

		if(cell.hasPiece && cell.piece == this)
		{ cell.piece = null; }
	}

	/// <summary>
	/// Changes a view, a type and a color type into normal
	/// </summary>
	public void MutateRandomNormal()
	{
		Init(view, PuzzlePieceType.Normal, pieceManager.GetRandomColor(), PuzzleCrystalType.None, PuzzleObstacleType.None, 1, 0, PuzzleCounterType.None);

		Add(grid[column, row]);
	}

	/// <summary>
	/// Changes a view, a type and a color into a crystal
	/// </summary>
	public void MutateCrystal(PuzzleCrystalType crystalType, int power)
	{
		view.Release(pieceManager);

		switch(crystalType)
		{
			case PuzzleCrystalType.Magical:
				color = PuzzleColorType.None;
				break;
			case PuzzleCrystalType.Rainbow:
				color = PuzzleColorType.Rainbow;
				break;
		}

		Init(pieceManager.crystalViewPool.Acquire(), PuzzlePieceType.Crystal, color, crystalType, PuzzleObstacleType.None, 1, power, PuzzleCounterType.None);

		Add(grid[column, row]);
	}

	/// <summary>
	/// Changes a view, a type and a color into a random crystal
	/// </summary>
	public void MutateRandomCrystal()
	{
		PuzzleCrystalType crystalType = GameExtensions.ToEnum<PuzzleCrystalType>(UnityEngine.Random.Range(1, System.Enum.GetValues(typeof(PuzzleCrystalType)).Length));
		MutateCrystal(crystalType, PuzzleCrystalPower.From(crystalType));
	}

	/// <summary>
	/// Changes a view and a type into a spider
	/// </summary>
	public void MutateSpider()
	{
		view.Release(pieceManager);
		Init(pieceManager.spiderViewPool.Acquire(), PuzzlePieceType.Obstacle, PuzzleColorType.None, PuzzleCrystalType.None, PuzzleObstacleType.Spider, 1, 0, PuzzleCounterType.None);

		Add(grid[column, row]);
	}

	/// <summary>
	/// Calls every loop if life
	/// </summary>
	public void Loop()
	{
		view.Loop();

		if(!isAlive && !exploded)
		{
			exploded = true;

			if(crystalType != PuzzleCrystalType.None || obstacleType == PuzzleObstacleType.Counter)
			{
				eventManager.piece.onExplode.Invoke(this);

				if(crystalType == PuzzleCrystalType.Star
				|| crystalType == PuzzleCrystalType.Magical
				|| crystalType == PuzzleCrystalType.Rainbow
				|| counterType == PuzzleCounterType.SuperStar
				|| counterType == PuzzleCounterType.SuperMagical
				|| counterType == PuzzleCounterType.SuperRainbow
				){ return; }
			}

			Remove(effectType, canSpreadMana);
		}
	}

	/// <summary>
	/// Decreases a predicted life
	/// </summary>
	public void SetMark()
	{ predictedLife.value--; }

	/// <summary>
	/// Decreases an actual life
	/// </summary>
	public void TakeDamage(int score, PuzzleRemoveEffectType effectType, bool canSpreadMana)
	{
		actualLife.value--;
		this.score.value = score;

		view.Damage(actualLife.value);

		this.effectType = effectType;
		this.canSpreadMana = canSpreadMana;

		if(actualLife.value > 0)
		{
			switch(obstacleType)
			{
				case PuzzleObstacleType.Stone:
					soundManager.block_crack.Play();
					break;
				case PuzzleObstacleType.Counter:
					break;
			}
		}
	}

	/// <summary>
	/// Removes a piece
	/// </summary>
	public void Remove(PuzzleRemoveEffectType effectType, bool canSpreadMana)
	{
		exploded = true;
		actualLife.value = 0;
		this.effectType = effectType;
		this.canSpreadMana = canSpreadMana;

		eventManager.piece.onRemove.Invoke(this);
		eventManager.remove.onSendScore.Invoke(score.value, grid[column, row].transform.position);

		switch(type)
		{
			case PuzzlePieceType.Normal:
				soundManager.piece_delete.Play();
				break;
			case PuzzlePieceType.Obstacle:
				switch(obstacleType)
				{
					case PuzzleObstacleType.Bat:
						soundManager.bat.Play();
						break;
					case PuzzleObstacleType.Spider:
						soundManager.spider_break.Play();
						break;
					case PuzzleObstacleType.Stone:
						soundManager.block_break.Play();
						break;
					case PuzzleObstacleType.Counter:
						break;
				}
				break;
			case PuzzlePieceType.Feather:
				soundManager.feather.Play();
				break;
		}

		view.Hide();
	}

	/// <summary>
	/// Releases a view
	/// </summary>
	public void Release()
	{
		Deallocate();

		view.Release(pieceManager);
	}
}
