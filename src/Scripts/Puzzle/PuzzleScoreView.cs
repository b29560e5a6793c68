/*
 * Shows the score, a progress bar and three star markers. Init places the first two markers in
 * proportion to thirdStarScore and starts the counter at 0. Each Loop moves the counter toward
 * score.value and the bar with it. A star sprite lights when the score reports a new star.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleScoreView : MonoBehaviour
{
	[SerializeField] private RectTransform barRectTransform;
	[SerializeField] private RectTransform line1RectTransform;
	[SerializeField] private RectTransform line2RectTransform;
	[SerializeField] private Image         star1Image, star2Image, star3Image;
	[SerializeField] private Sprite        starOnSprite;
	[SerializeField] private ImageCounter  counter;
	
	private PuzzleScore score;

	public void Init(PuzzleScore score)
	{
		this.score = score;

		barRectTransform.anchoredPosition = new Vector2(-180, 0);

		// x = -90 + 180 × firstStarScore / thirdStarScore. For example, 1000 out of 4000 gives
		// -45.
		var p = new Vector2(-90f + 180f / score.thirdStarScore * score.firstStarScore, 0);
		line1RectTransform.anchoredPosition = p;
		star1Image.rectTransform.anchoredPosition = p;
		
		var q = new Vector2(-90f + 180f / score.thirdStarScore * score.secondStarScore, 0);
		line2RectTransform.anchoredPosition = q;
		star2Image.rectTransform.anchoredPosition = q;

		counter.value = 0;

		score.onReceiveStar.AddListener(OnReceiveStar);
	}

	public void Loop()
	{
		if (counter.value < score.value) {
			// Each step adds a ninth of the remaining gap plus 1 and never passes score.value. A
			// gap of 90 adds 11; a gap of 9 adds 2.
			counter.value = Mathf.Min(counter.value + (score.value - counter.value) / 9 + 1, score.value);
			// The bar moves from -180 at a score of 0 to 0 at thirdStarScore and stays at 0 beyond
			// that.
			barRectTransform.anchoredPosition = new Vector2(Mathf.Min(-180f + 180f / score.thirdStarScore * counter.value, 0f), 0);
		}
	}

	private void OnReceiveStar(PuzzleScore score)
	{
		// Only the star matching the new count lights. All three light only if counts 1, 2 and 3
		// each arrive as their own event.
		switch (score.stars) {
		case 1: star1Image.sprite = starOnSprite; break;
		case 2: star2Image.sprite = starOnSprite; break;
		case 3: star3Image.sprite = starOnSprite; break;
		}
	}
}
