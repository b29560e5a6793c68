/*
 * Shows the off graphic only while the Toggle is off, updating it on each value change. After a
 * change the graphic's colour is reset to white, or to grey if the Toggle component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleButton : MonoBehaviour {
	public Graphic off;

	private Toggle toggle;

	private void Start() {
		this.toggle = this.GetComponent<Toggle>();

		this.toggle.onValueChanged.AddListener(this.OnValueChanged);

		if (this.off) {
			this.off.enabled = !this.toggle.isOn;
		}
	}

	private void OnValueChanged(bool value) {
		if (this.off) {
			this.off.enabled = !value;
			this.off.color = "#FFFFFFFF".ToColor();
			if (!this.toggle.enabled) {
				this.off.color = "#808080FF".ToColor();
			}
		}
	}
}
