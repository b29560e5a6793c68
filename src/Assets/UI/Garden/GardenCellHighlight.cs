/*
 * Shows or hides one Image at a given anchored position, tinted by whether the spot is placeable.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 選択中の飾りが占めるセル1つ分のハイライト。GardenGridHighlight がプールして使う。
/// </summary>
[RequireComponent(typeof(Image))]
public class GardenCellHighlight : MonoBehaviour
{
	// 置けるとき
	[SerializeField] Color placeableColor = new Color(1f, 1f, 1f, 0.5f);
	// 置けないとき（重なり・範囲外）
	[SerializeField] Color unplaceableColor = new Color(1f, 0f, 0f, 0.5f);

	Image image;

	/// <summary>
	/// Must run before Show or Hide, which use the image cached here.
	/// </summary>
	public void Init()
	{
		image = GetComponent<Image>();
		Hide();
	}

	public void Show(Vector2 anchoredPosition, bool isPlaceable)
	{
		image.rectTransform.anchoredPosition = anchoredPosition;
		image.color = isPlaceable ? placeableColor : unplaceableColor;
		image.enabled = true;
	}

	public void Hide()
	{
		image.enabled = false;
	}
}
