/// <summary>
/// Class that implements the piece view
/// </summary>
public abstract class IPuzzlePieceView
{
	// --------------------------------------------------
	// Variables

	protected Script_SpriteStudio_Root root;
	/// <summary>
	/// Set by Show; Swap, Move and Teleport call its Allocate, so Show must run before any of them.
	/// </summary>
	private PuzzlePiece piece;

	/// <summary>
	/// Selects which animation branch Loop runs each frame.
	/// </summary>
	private PuzzlePieceState state;
	/// <summary>
	/// Cell left on the last Move or Teleport; a later request to go straight back there is refused
	/// as stuck.
	/// </summary>
	private PuzzleCell prevDestination;
	private PuzzleCell destination;

	/// <summary>
	/// Distance stepped per frame; it grows while moving and decays after arrival.
	/// </summary>
	private float moveSpeed;
	private bool bounce;
	private float bounceSpeed;

	/// <summary>
	/// Shared by the teleport shrink-and-grow and the hint pulse, which both write localScale.
	/// </summary>
	private float scale;
	private float scaleRate;
	private bool hinting;

	// --------------------------------------------------
	// Properties

	/// <summary>
	/// Returns a 2D transform
	/// </summary>
	public UnityEngine.Transform transform
	{ get { return root.transform; }}

	/// <summary>
	/// Returns whether a view is visible
	/// </summary>
	public bool visible
	{ get; protected set; }

	/// <summary>
	/// Returns whether a view is moving
	/// </summary>
	public bool moving
	{ get; private set; }

	/// <summary>
	/// Returns whether a view is stuck
	/// </summary>
	public bool stuck
	{ get; private set; }

	// --------------------------------------------------
	// Functions

	/// <summary>
	/// Initializes a root's parents and children
	/// </summary>
	public virtual void Init(Script_SpriteStudio_Root root)
	{
		// Called once per view by the pool when it is created; Idle, Move, Swap and Teleport later
		// reset only the state they use.
		this.root = root;

		piece = null;

		state = PuzzlePieceState.Idle;
		prevDestination = null;
		destination = null;

		moveSpeed = 0f;
		bounce = false;
		bounceSpeed = 0f;

		scale = 1f;
		scaleRate = 0f;
		hinting = false;

		visible = false;
		moving = false;
		stuck = false;
	}

	/// <summary>
	/// Makes a root appear
	/// </summary>
	public virtual void Show(PuzzlePiece piece, PuzzleColorType color, PuzzleCrystalType crystalType, int life, PuzzleCounterType counterType)
	{ this.piece = piece; }

	/// <summary>
	/// Calls every frame
	/// </summary>
	public virtual void Loop()
	{
		switch(state)
		{
			case PuzzlePieceState.Swap:
				// Speed grows 3 per frame, so steps run 3, 6, 9 and so on toward the cell.
				moveSpeed += 3f;
				UnityEngine.Vector2 swapLocalPosition = UnityEngine.Vector2.MoveTowards(root.transform.localPosition, destination.localPosition, moveSpeed);
				root.transform.localPosition = new UnityEngine.Vector3(swapLocalPosition.x, swapLocalPosition.y, PuzzleLayer.PieceOrder);
				break;
			case PuzzlePieceState.Move:
				if(moving)
				{
					// Move sets speed to at least 4, so steps run 6, 8, 10 and so on.
					moveSpeed += 2f;
					UnityEngine.Vector2 moveLocalPosition = UnityEngine.Vector2.MoveTowards(root.transform.localPosition, destination.localPosition, moveSpeed);
					UnityEngine.Vector3 leapLocalPosition = new UnityEngine.Vector3(moveLocalPosition.x, moveLocalPosition.y, PuzzleLayer.PieceOrder);
					// Within 1 unit counts as arrival.
					if(UnityEngine.Vector2.Distance(leapLocalPosition, destination.localPosition) < 1f)
					{
						if(bounce)
						{
							// On arrival the view is pushed 5 units past the cell on the side
							// given by gravity, with bottom gravity as the default.
							switch(destination.gravity)
							{
								case PuzzleGravityType.Top:
									leapLocalPosition.y -= 5f;
									break;
								case PuzzleGravityType.Right:
									leapLocalPosition.x -= 5f;
									break;
								case PuzzleGravityType.Left:
									leapLocalPosition.x += 5f;
									break;
								default:
									leapLocalPosition.y += 5f;
									break;
							}

							// A negative step makes MoveTowards move away at first. Trace from 5
							// units off: steps -4, -3, -2, -1 reach 15, then 0, 1, 2, 3, 4, 5
							// bring it back to 0 and end the bounce.
							bounceSpeed = -5f;
						}

						// Clearing moving is what lets PuzzlePiece report the piece as droppable
						// and matchable.
						moving = false;
					}

					root.transform.localPosition = leapLocalPosition;
				}
				else
				{
					// Decaying speed is kept because Move takes the larger of 4 and the current
					// speed, so a move issued soon after keeps some momentum.
					moveSpeed *= 0.8f;

					if(bounce)
					{
						bounceSpeed += 1f;
						UnityEngine.Vector2 bounceLocalPosition = UnityEngine.Vector2.MoveTowards(root.transform.localPosition, destination.localPosition, bounceSpeed);
						root.transform.localPosition = new UnityEngine.Vector3(bounceLocalPosition.x, bounceLocalPosition.y, PuzzleLayer.PieceOrder);

						if(UnityEngine.Vector2.Distance(root.transform.localPosition, destination.localPosition) < 1f)
						{ bounce = false; }
					}
				}
				break;
			case PuzzlePieceState.Teleport:
				if(moving)
				{
					// Teleport shrinks from 0.9 by 0.1 per frame; once the scale passes below 0.5
					// the view jumps to the cell and the rate flips to +0.1, growing until it
					// clamps at 1.
					scale += scaleRate;

					if(scale < 0.5f)
					{
						root.transform.localPosition = new UnityEngine.Vector3(destination.localPosition.x, destination.localPosition.y, PuzzleLayer.PieceOrder);
						scaleRate = 0.1f;
					}
					else if(scale >= 1f)
					{
						scale = 1f;
						moving = false;
					}

					root.transform.localScale = new UnityEngine.Vector3(scale, scale, 1f);
				}
				break;
		}

		// Runs after the state branch, so a hint pulse overrides that frame's scale: the rate
		// rises by 0.01 per frame while below 0.8 and falls by 0.01 while at or above 1, swinging
		// the scale between those bounds.
		if(hinting)
		{
			scale += scaleRate;

			if(scale < 0.8f)
			{ scaleRate += 0.01f; }
			else if(scale >= 1f)
			{ scaleRate -= 0.01f; }

			root.transform.localScale = new UnityEngine.Vector3(scale, scale, 1f);
		}
	}

	/// <summary>
	/// Reacts to a changed life
	/// </summary>
	public virtual void Damage(int life)
	{}

	/// <summary>
	/// Sets a position
	/// </summary>
	private void SetPosition()
	{
		root.transform.localPosition = new UnityEngine.Vector3(destination.localPosition.x, destination.localPosition.y, PuzzleLayer.PieceOrder);
		root.transform.localScale = UnityEngine.Vector3.one;
	}

	/// <summary>
	/// Sets a state and a position
	/// </summary>
	public void Idle(PuzzleCell destination, float offset = 0f)
	{
		// PuzzlePiece.Add calls this and then, for a positive offset, Move with bounce, so the
		// view drops in from the offset position.
		state = PuzzlePieceState.Idle;
		prevDestination = null;
		this.destination = destination;

		moveSpeed = 0f;

		hinting = false;
		moving = false;

		UnityEngine.Vector3 idleLocalPosition = new UnityEngine.Vector3(destination.localPosition.x, destination.localPosition.y, PuzzleLayer.PieceOrder);
		// Offset is applied on the side given by gravity; bottom gravity is the default and raises
		// y.
		switch(destination.gravity)
		{
			case PuzzleGravityType.Top:
				idleLocalPosition.y -= offset;
				break;
			case PuzzleGravityType.Right:
				idleLocalPosition.x -= offset;
				break;
			case PuzzleGravityType.Left:
				idleLocalPosition.x += offset;
				break;
			default:
				idleLocalPosition.y += offset;
				break;
		}
		root.transform.localPosition = idleLocalPosition;
		root.transform.localScale = UnityEngine.Vector3.one;
	}

	/// <summary>
	/// Swaps to a destination
	/// </summary>
	public void Swap(PuzzleCell destination)
	{
		// Clears any shrink left over from a hint or teleport.
		root.transform.localScale = UnityEngine.Vector3.one;

		// The logical cell changes at once; the animation catches up in Loop.
		piece.Allocate(destination);

		state = PuzzlePieceState.Swap;
		prevDestination = null;
		this.destination = destination;

		moveSpeed = 0f;

		hinting = false;
		moving = true;
	}

	/// <summary>
	/// Moves to a destination
	/// </summary>
	public void Move(PuzzleCell destination, bool bounce, bool antiStuck = true)
	{
		// A move back to the cell just left is refused while the view is headed elsewhere: after A
		// to B, Move(A) is stuck but Move(B) again is not. With antiStuck false the check is
		// skipped and prevDestination is cleared below.
		stuck = antiStuck && destination != this.destination && destination == prevDestination;
		if(stuck)
		{ return; }

		root.transform.localScale = UnityEngine.Vector3.one;
		
		piece.Allocate(destination);

		state = PuzzlePieceState.Move;
		if(destination != this.destination)
		{
			prevDestination = antiStuck ? this.destination : null;
			this.destination = destination;
		}

		// Keeps the current speed when it is above 4, so chained moves do not restart slowly.
		moveSpeed = UnityEngine.Mathf.Max(4f, moveSpeed);
		this.bounce = bounce;
		bounceSpeed = 0f;

		hinting = false;
		moving = true;
	}

	/// <summary>
	/// Teleports to a destination
	/// </summary>
	public void Teleport(PuzzleCell destination)
	{
		// Same reversal check as Move, with no way to skip it.
		stuck = destination != this.destination && destination == prevDestination;
		if(stuck)
		{ return; }

		root.transform.localScale = UnityEngine.Vector3.one;

		piece.Allocate(destination);

		state = PuzzlePieceState.Teleport;
		if(destination != this.destination)
		{
			prevDestination = this.destination;
			this.destination = destination;
		}

		moveSpeed = 0f;

		// Loop steps the scale down from 0.9 by 0.1 per frame.
		scale = 0.9f;
		scaleRate = -0.1f;

		hinting = false;
		moving = true;
	}

	/// <summary>
	/// Hints
	/// </summary>
	public void Hint(bool value)
	{
		// Also runs when value is false, which resets the scale to 1 and stops the pulse.
		root.transform.localScale = UnityEngine.Vector3.one;

		scale = 1f;
		scaleRate = -0.01f;

		hinting = value;
	}

	/// <summary>
	/// Hide (must implement)
	/// </summary>
	public abstract void Hide();

	/// <summary>
	/// Release (must implement)
	/// </summary>
	public abstract void Release(PuzzlePieceManager pieceManager);
}
