/*
 * Shows a non-negative integer as a row of digit images, laid out by the required layout
 * components. The maxDigits digit objects are created as children the first time a value is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ContentSizeFitter))]
[RequireComponent(typeof(HorizontalLayoutGroup))]
public class ImageCounter : MonoBehaviour {
	[SerializeField] private int maxDigits;
	[SerializeField] private GameObject imageDigitPrefab;

	public int value {
		get {
			return this._value;
		}
		set {
			this._value = value;
			// Negative values display as 0 but are stored as given.
			string digits = Mathf.Max(0, this._value).ToString();
			if (this.imageDigits == null) {
				this.Init();
			}
			// Digits fill the slots from the right. With 4 slots, 57 shows 5 and 7 in the last two
			// slots and hides the first two, while 12345 shows only "2345".
			int index = digits.Length - 1;
			for (int i = this.imageDigits.Length - 1; i >= 0; i--) {
				if (index >= 0) {
					this.imageDigits[i].SetDigit(int.Parse(digits[index].ToString()));
					this.imageDigits[i].gameObject.SetActive(true);
				}
				else {
					this.imageDigits[i].gameObject.SetActive(false);
				}
				index--;
			}
		}
	}

	private int _value;
	private ImageDigit[] imageDigits;

	private void Init ()
	{
		this.imageDigits = new ImageDigit[this.maxDigits];
		for (int i = 0; i < this.maxDigits; i++)
		{
			this.imageDigits[i] = Instantiate(this.imageDigitPrefab).GetComponent<ImageDigit>();
			this.imageDigits[i].transform.SetParent(this.transform, false);
		}
	}
}
