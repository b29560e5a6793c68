/*
 * An image that flies from a removed piece's on-screen position to the origin of its parent, 20
 * units per Loop call, then hides itself. SetSprite must run once before Init, because it caches
 * the RectTransform that Init and Loop use.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PuzzleMissionElementParticle : MonoBehaviour
{
	private RectTransform rectTransform;
	private Vector2       velocity;

	public bool isMoving { get; private set; }

	public void Init(PuzzlePiece piece) {
		// PuzzleUtil.WorldToRect turns the piece view's world position into an anchored position
		// for this rect.
		rectTransform.anchoredPosition = PuzzleUtil.WorldToRect(piece.view.transform.position, rectTransform);
		isMoving = true;
		gameObject.SetActive(true);
	}

	public void Loop() {
		if (isMoving) {
			// MoveTowards caps each step at 20 and lands exactly on zero, so the equality test
			// below ends the flight. From (100, 0) it takes 5 calls.
			rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition, Vector2.zero, 20.0f);
			if (rectTransform.anchoredPosition == Vector2.zero) {
				isMoving = false;
				gameObject.SetActive(false);
			}
		}
	}

	public void SetSprite(Sprite sprite) {
		rectTransform = GetComponent<RectTransform>();
		GetComponent<Image>().sprite = sprite;
		isMoving = false;
	}
}
