/*
 * Shows the remaining move or time limit with the matching title image and updates it on each
 * change event. Values are clamped at 0 and floored, so 12.7 shows 12 and -0.3 shows 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleLimitView : MonoBehaviour
{
	[SerializeField] private Image        titleImage;
	[SerializeField] private ImageCounter counter;
	[SerializeField] private Sprite       moveSprite;
	[SerializeField] private Sprite       timeSprite;

	public void Init(IPuzzleLimit limit)
	{
		titleImage.sprite = (limit.type == PuzzleLimitType.Time) ? timeSprite : moveSprite;
		counter.value = Mathf.FloorToInt(Mathf.Max(0.0f, limit.value));

		limit.onChanged.AddListener(OnLimitChanged);
	}

	private void OnLimitChanged(IPuzzleLimit limit)
	{
		counter.value = Mathf.FloorToInt(Mathf.Max(0.0f, limit.value));
	}
}
