/*
 * Shows one digit by using it directly as an index into digitSprites, so the value must be a valid
 * index into that array.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 * 画像で表示する数字1桁
 */
[RequireComponent(typeof(Image))]
public class ImageDigit : MonoBehaviour
{
	[SerializeField] private Sprite[] digitSprites;

	public int digit { get; private set; }

	public void SetDigit(int digit)
	{
		this.digit = digit;
		GetComponent<Image>().sprite = digitSprites[digit];
	}
}
