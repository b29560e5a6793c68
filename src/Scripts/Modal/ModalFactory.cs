/*
 * Instantiates the alert, confirm and loading modal prefabs, passing the text manager given to
 * Init to the alert and confirm modals. Init must run before CreateAlert or CreateConfirm. Created
 * objects stay unparented until their Open reparents them.
 */
using UnityEngine;

public class ModalFactory : MonoBehaviour {
	[SerializeField] private GameObject alertModalPrefab;
	[SerializeField] private GameObject confirmModalContainerPrefab;
	[SerializeField] private GameObject loadingModalPrefab;

	private GameTextManager textManager;

	public void Init(GameTextManager textManager) {
		this.textManager = textManager;
	}

	public AlertModal CreateAlert() {
		return Instantiate(this.alertModalPrefab).GetComponent<AlertModal>().Init(this.textManager);
	}

	public ConfirmModalContainer CreateConfirm() {
		return Instantiate(this.confirmModalContainerPrefab).GetComponent<ConfirmModalContainer>().Init(this.textManager);
	}

	public LoadingModal CreateLoading() {
		return Instantiate(this.loadingModalPrefab).GetComponent<LoadingModal>();
	}
}
