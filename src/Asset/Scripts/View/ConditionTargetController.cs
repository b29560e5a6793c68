/*
 * Builds the goal display for a puzzle: either the first-star score on its own, or icons with
 * required counts. Init chooses the path from the puzzle's target type. For icon goals it uses a
 * supplied mission object when there is one, and otherwise counts from the puzzle data. Both
 * ShowTargetGimicIcon overloads pick a sprite and a count per mission type and pass them to
 * CreateIcon, which adds a node under the shared container. Colour goals create one icon per
 * colour instead.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// クエストのクリア条件となるターゲットの表示を行います。
/// 画面右上にあり、キャラクター、ゲージ、要素数、星取得スコア目標値からなります。
/// </summary>
public class ConditionTargetController : MonoBehaviour {
	[SerializeField] private GameObject targetGimicPrefab;
	[SerializeField] private ConditionObjs conditionObjs;
	[SerializeField] private GimicSprites gimicSprites;
	[SerializeField] private Text scoreText;
	[SerializeField] private GameObject targetScoreObj;

	public void Init (PuzzleJSON data, IPuzzleMission mission = null)
	{
		if (GameExtensions.ToEnum<PuzzleMissionType> (data.target) == PuzzleMissionType.Score) {
			ShowTargetScore (data.firstStarScore);
		} else {
			// The mission object carries ready-made counts; without it, the counts are derived
			// from the slot layout.
			if (mission != null) {
				ShowTargetGimicIcon (mission);
			} else {
				ShowTargetGimicIcon (data);
			}
			// Icon goals also write the first-star score into the score text.
			scoreText.text = data.firstStarScore.ToString ();
		}
	}

	void ShowTargetGimicIcon (PuzzleJSON data)
	{
		conditionObjs.targetGimicObj.SetActive (true);
		Sprite targetSprite = null;
		int targetCount = 0;
		switch (GameExtensions.ToEnum<PuzzleMissionType> (data.target)) {
		case PuzzleMissionType.Glass:
			targetSprite = gimicSprites.glass;
			// This counts slots that have any jelly, not jelly layers: three slots at level 2 give
			// a target of 3.
			for (int i = 0; i < data.slots.Length; i++) {
				if (data.slots [i].jelly_level > 0) {
					targetCount++;
				}
			}
			break;
		case PuzzleMissionType.Stone:
			targetSprite = gimicSprites.block;
			for (int i = 0; i < data.slots.Length; i++) {
				if (data.slots [i].block_type == "Block") {
					targetCount++;
				}
			}
			break;
		case PuzzleMissionType.Color:
			int[] colorCounts = data.countOfEachTargetCount;
			// Only the first targetColorCount entries are read, paired by index with
			// countOfEachTargetId. Colours with a required count of zero get no icon.
			for (int i = 0; i < data.targetColorCount; i++) {
				if (colorCounts [i] == 0)
					continue;
				Sprite colorSprite = GetSimpleSprite (data.countOfEachTargetId [i]);
				CreateIcon (colorSprite, colorCounts [i], data.target);
			}
			return;
		case PuzzleMissionType.Feather:
			targetSprite = gimicSprites.drop;
			targetCount = data.targetSugarDropsCount;
			break;
		case PuzzleMissionType.Mana:
			targetSprite = gimicSprites.jam;
			// Mana leaves the count at 0, and the node hides its counter for this type.
			break;
		}
		CreateIcon (targetSprite, targetCount, data.target);
	}

	void ShowTargetGimicIcon (IPuzzleMission mission)
	{
		conditionObjs.targetGimicObj.SetActive (true);
		Sprite targetSprite = null;
		int targetCount = 0;
		switch (mission.type) {
		case PuzzleMissionType.Glass:
			targetSprite = gimicSprites.glass;
			targetCount = mission [0].count;
			break;
		case PuzzleMissionType.Stone:
			targetSprite = gimicSprites.block;
			targetCount = mission [0].count;
			break;
		case PuzzleMissionType.Color:
			for (int i = 0; i < mission.Count; i++) {
				// Each entry's type is cast to int and matched against the colour values in
				// GetSimpleSprite.
				Sprite colorSprite = GetSimpleSprite ((int)mission [i].type);
				CreateIcon (colorSprite, mission [i].count, (int)mission.type);
			}
			return;
		case PuzzleMissionType.Feather:
			targetSprite = gimicSprites.drop;
			targetCount = mission [0].count;
			break;
		case PuzzleMissionType.Mana:
			targetSprite = gimicSprites.jam;
			targetCount = mission [0].count;
			break;
		}
		CreateIcon (targetSprite, targetCount, (int)mission.type);
	}

	void CreateIcon (Sprite thumbnail, int count, int target)
	{
		var icon = Instantiate (targetGimicPrefab);
		// Passing false keeps the prefab's local layout inside the container.
		icon.transform.SetParent (conditionObjs.targetGimicObj.transform, false);
		icon.GetComponent<ConditionTargetGimicNode> ().Init (thumbnail, count, target);
	}

	void ShowTargetScore (int targetScore)
	{
		// Hides the icon container so that only the score text remains.
		conditionObjs.targetGimicObj.SetActive (false);
		targetScoreObj.SetActive (false);
		scoreText.text = targetScore.ToString ();
	}

	Sprite GetSimpleSprite (int colorID)
	{
		switch (colorID) {
		case (int)PuzzleMissionTargetType.White:
			return gimicSprites.chips.white;
		case (int)PuzzleMissionTargetType.Pink:
			return gimicSprites.chips.pink;
		case (int)PuzzleMissionTargetType.Yellow:
			return gimicSprites.chips.yellow;
		case (int)PuzzleMissionTargetType.Green:
			return gimicSprites.chips.green;
		case (int)PuzzleMissionTargetType.Blue:
			return gimicSprites.chips.blue;
		case (int)PuzzleMissionTargetType.Black:
			return gimicSprites.chips.black;
		// Unrecognised colour ids fall back to the white chip sprite.
		default:
			return gimicSprites.chips.white;
		}
	}

	[Serializable]
	public class ConditionObjs
	{
		public GameObject targetGimicObj;
	}

	[Serializable]
	public class GimicSprites
	{
		public SimpleChipSprites chips;
		public Sprite glass;
		public Sprite jam;
		public Sprite drop;
		public Sprite block;
	}

	[Serializable]
	public class SimpleChipSprites
	{
		public Sprite white;
		public Sprite green;
		public Sprite blue;
		public Sprite yellow;
		public Sprite pink;
		public Sprite black;
	}
}
