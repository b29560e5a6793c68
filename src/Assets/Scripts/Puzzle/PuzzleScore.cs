/// <summary>
/// Class for current scores and star scores in the puzzle
/// </summary>
public class PuzzleScore
{
	// --------------------------------------------------
	// Variables

	private safeint _score;
	private safeint _stars;
	private safeint[] _starScores;

	// --------------------------------------------------
	// Constructors

	public PuzzleScore(PuzzleEventManager eventManager, PuzzleJSON json)
	{
		_score = new safeint(0);
		_stars = new safeint(0);
		_starScores = new safeint[]
		{
			new safeint(json.firstStarScore),
			new safeint(json.secondStarScore),
			new safeint(json.thirdStarScore)
		};

		onReceiveScore = new PuzzleScoreModelEvent();
		onReceiveStar = new PuzzleScoreModelEvent();

		eventManager.remove.onSendScore.AddListener(OnSendScore);
	}

	// --------------------------------------------------
	// Properties

	/// <summary>
	/// Returns a score
	/// </summary>
	public int value
	{ get { return _score.value; }}

	/// <summary>
	/// Returns a number of stars
	/// </summary>
	public int stars
	{ get { return _stars.value; }}

	/// <summary>
	/// Returns a first star score
	/// </summary>
	public int firstStarScore
	{ get { return _starScores[0].value; }}

	/// <summary>
	/// Returns a second star score
	/// </summary>
	public int secondStarScore
	{ get { return _starScores[1].value; }}

	/// <summary>
	/// Returns a third star score
	/// </summary>
	public int thirdStarScore
	{ get { return _starScores[2].value; }}

	/// <summary>
	/// Invoked when the score received
	/// </summary>
	public PuzzleScoreModelEvent onReceiveScore
	{ get; private set; }

	/// <summary>
	/// Invoked when the star received
	/// </summary>
	public PuzzleScoreModelEvent onReceiveStar
	{ get; private set; }

	// --------------------------------------------------
	// Functions

	/// <summary>
	/// Called when the score received
	/// </summary>
	private void OnSendScore(int value, UnityEngine.Vector3 worldPosition)
	{
		_score.value += value;
		onReceiveScore.Invoke(this);

		while(_stars.value < 3 && _score.value >= _starScores[_stars.value].value)
		{
			_stars.value++;
			onReceiveStar.Invoke(this);
		}
	}
}
