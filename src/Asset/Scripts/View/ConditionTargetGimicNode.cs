/*
 * Shows one goal icon: it sets the picture and either writes the required count or, for Mana
 * goals, hides the multiplier and leaves the counter as it is.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラクター、ゲージ、要素数からなるピースです。
/// </summary>
public class ConditionTargetGimicNode : MonoBehaviour {
    [SerializeField] private Image thumbnailImage;
	[SerializeField] private ImageCounter imageCounter;
	[SerializeField] private GameObject multiplyer;

	/// <summary>
	/// 画像と条件を渡してください。
	/// </summary>
	/// <param name="thumbnail">Thumbnail.</param>
	/// <param name="count">Count.</param>
	public void Init(Sprite thumbnail, int count, int target) { 
        thumbnailImage.sprite = thumbnail;
		if (target == (int)PuzzleMissionType.Mana) {
			multiplyer.SetActive (false);
		} else {
			imageCounter.value = count;
		}
    }

}
