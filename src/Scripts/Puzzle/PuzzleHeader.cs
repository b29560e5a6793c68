/*
 * The top bar of the puzzle screen. It initialises the score, limit and mission views, picks one
 * of two mission displays, and drives the character animation. Its owner must call Loop each
 * frame. Loop moves the score and mission views forward. When no animation is playing, it restarts
 * "clear" after a clear, or "idle" unless the puzzle has failed. Each crystal explosion plays
 * "match".
 */
using UnityEngine;

public class PuzzleHeader : MonoBehaviour
{
	public const int Height = 360;

	[SerializeField] private PuzzleScoreView   scoreView;
	[SerializeField] private PuzzleLimitView   limitView;
	[SerializeField] private PuzzleMissionView missionView;
	[SerializeField] private Script_SpriteStudio_Root kittyRoot;

	[Header("MissionScore")]
	[SerializeField] private GameObject mission1Object;
	[SerializeField] private GameObject mission2Object;
	[SerializeField] private ImageCounter missionScoreCounter;

	private bool isClear;
	private bool isFailed;

	public void Init(PuzzleEventManager eventManager, PuzzleScore score, IPuzzleLimit limit, IPuzzleMission mission)
	{
		isClear  = false;
		isFailed = false;

		scoreView  .Init(score);
		missionView.Init(eventManager, mission);
		limitView  .Init(limit);
		
		missionScoreCounter.value = score.firstStarScore;

		// With any mission targets, mission2Object is hidden. With none, mission1Object is hidden,
		// leaving the other display, including the counter set to firstStarScore.
		if (mission.Count > 0) {
			mission2Object.SetActive(false);
		} else {
			mission1Object.SetActive(false);
		}

		eventManager.piece.onExplode.AddListener(OnExplodeCrystal);
	}

	public void Loop()
	{
		scoreView  .Loop();
		missionView.Loop();

		// After PlayFailKitty, nothing new starts once the fail animation ends. A clear takes
		// priority over a fail.
		if (!kittyRoot.AnimationCheckPlay()) {
			if (isClear) {
				kittyRoot.AnimationPlay(kittyRoot.IndexGetAnimation("clear"));
			} else if (!isFailed) {
				kittyRoot.AnimationPlay(kittyRoot.IndexGetAnimation("idle"));
			}
		}
	}

	private void OnExplodeCrystal(PuzzlePiece piece) {
		kittyRoot.AnimationPlay(kittyRoot.IndexGetAnimation("match"), 1);
	}

	public void PlayClearKitty() {
		isClear = true;
		kittyRoot.AnimationPlay(kittyRoot.IndexGetAnimation("clear"));
	}

	public void PlayFailKitty() {
		isFailed = true;
		kittyRoot.AnimationPlay(kittyRoot.IndexGetAnimation("fail"), 1);
	}
}
