/*
 * Keeps a toggle's look in step with its state by mirroring the background horizontally and
 * swapping the on/off labels whenever the required Toggle changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class OptionToggle : MonoBehaviour
{
	// INSPECTOR
	// ================================================================
	[SerializeField]
	private Image backgroundImage;

	[SerializeField]
	private Text offText;

	[SerializeField]
	private Text onText;


	// LIFECYCLE
	// ================================================================
	private void Start()
	{
		var toggle = GetComponent<Toggle>();
		toggle.onValueChanged.AddListener(OnValueChanged);
		// Applied once here because the listener fires only on later changes, so the initial isOn
		// state would otherwise not be shown.
		OnValueChanged(toggle.isOn);
	}


	// PRIVATE
	// ================================================================
	private void OnValueChanged(bool value)
	{
		// An x scale of -1 flips the image horizontally while off; 1 restores it.
		this.backgroundImage.rectTransform.localScale = new Vector3((value ? 1 : -1), 1, 1);

		this.offText.enabled = ! value;
		this.onText.enabled = value;
	}
}
