/*
 * Base for animated modals. Show and Hide set an Animator trigger and then wait until
 * OnShowComplete or OnHideComplete clears the matching flag. Input through the CanvasGroup is
 * enabled only after the show finishes and is disabled as soon as hiding starts. isOpening spans
 * from the start of Show to the start of Hide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Image))]
public abstract class IModal : MonoBehaviour {
	private Image dimmer;
	private Animator animator;
	private CanvasGroup canvasGroup;
	private bool isShowing;
	private bool isHiding;

	public bool isOpening { get; private set; }

	protected virtual void Awake() {
		this.dimmer = this.GetComponent<Image>();
		this.animator = this.GetComponent<Animator>();
		this.canvasGroup = this.GetComponent<CanvasGroup>();
		this.isShowing = false;
		this.isHiding = false;
		this.isOpening = false;

		// Starts non-interactable so nothing can be clicked before Show completes.
		this.canvasGroup.interactable = false;
	}

	public IEnumerator Show() {
		this.gameObject.SetActive(true);
		this.dimmer.enabled = true;
		this.isShowing = true;
		this.isOpening = true;
		this.animator.SetTrigger("Show");
		yield return new WaitWhile(() => this.isShowing);
		this.canvasGroup.interactable = true;
	}

	private void OnShowComplete() {
		this.isShowing = false;
	}

	public IEnumerator Hide(bool isDestroy = true) {
		this.canvasGroup.interactable = false;
		this.dimmer.enabled = false;
		this.isHiding = true;
		this.isOpening = false;
		this.animator.SetTrigger("Hide");
		yield return new WaitWhile(() => this.isHiding);
		this.gameObject.SetActive(false);

		// With isDestroy false the object stays inactive and can be shown again.
		if (isDestroy) {
			Destroy(this.gameObject);
		}
	}

	private void OnHideComplete() {
		this.isHiding = false;
	}
}
