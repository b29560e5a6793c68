/*
 * A floating score number on the header canvas that rises and swells, then shrinks and sinks back
 * over 30 Loop steps, and then hides itself.
 */
using UnityEngine;

public class ScorePopEffect : MonoBehaviour
{
	public bool isPlaying { get; private set; }

	private RectTransform rectTransform;
	private RectTransform parentRectTransform;
	private ImageCounter imageCounter;

	private int currentFrame;
	private float speed;
	private float scale;
	private float scalingSpeed;
	
	public void Init(Canvas parent)
	{
		rectTransform = GetComponent<RectTransform>();
		parentRectTransform = parent.GetComponent<RectTransform>();
		imageCounter = GetComponent<ImageCounter>();
		isPlaying = false;
		
		transform.SetParent(parent.transform, false);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Resets all motion state so that a pooled instance replays from the start, and converts the
	/// world position into the parent canvas's rect space.
	/// </summary>
	public void Play(int score, Vector3 worldPosition)
	{
		rectTransform.anchoredPosition = PuzzleUtil.WorldToRect(worldPosition, parentRectTransform);
		rectTransform.localScale = Vector3.one;
		imageCounter.value = score;
		
		currentFrame = 0;
		speed = 6f;
		scale = 1f;
		scalingSpeed = 0.05f;

		isPlaying = true;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Speed starts at 6 and drops by 0.3 each step, so the pop rises for 19 steps, stops at step
	/// 20 and then sinks, ending 40.5 units above where it began. Scale peaks at 1.225 around steps
	/// 9 and 10 and ends near 0.175 at step 30.
	/// </summary>
	public void Loop()
	{
		currentFrame++;
		speed = speed - 0.3f;
		scalingSpeed = scalingSpeed - 0.005f;
		scale = scale + scalingSpeed;
		
		transform.Translate(0f, speed, 0f);
		transform.localScale = new Vector3(scale, scale, 1f);

		// The effect ends on exactly the 30th step; the manager sees isPlaying turn false and
		// returns it to the stack.
		if (currentFrame == 30)
		{
			isPlaying = false;
			gameObject.SetActive(false);
		}
	}
}
