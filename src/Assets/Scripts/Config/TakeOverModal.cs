/*
 * Menu for data transfer that opens either the code-publishing modal or the code-input modal. Each
 * is instantiated fresh from a prefab on every tap and parented to the same transform as this
 * modal. Open sets the labels and the version text, and chooses which publish button to show from
 * the saved user id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TakeOverModal: IModal {
  [SerializeField] private Text publishText;
  [SerializeField] private Text inputText;

  [SerializeField] private Text titleText;
  [SerializeField] private Text backButtonText;

  [SerializeField] private Text versionText;

  [SerializeField] private GameObject publishButton;
  [SerializeField] private GameObject publishButtonNone;

  [SerializeField] private GameObject publishModal;
  [SerializeField] private GameObject inputModal;

  private Transform parent;
  private GameManager gameManager;

  public IEnumerator Open(Transform parent, GameManager gameManager) {
    this.parent = parent;
    this.gameManager = gameManager;

    var loading = gameManager.modal.CreateLoading();
    loading.Open(parent);
    gameManager.text.SetRawText(publishText, "引継ぎコードを発行する", 36, false);
    gameManager.text.SetRawText(inputText, "引継ぎコードを入力する", 36, false);
    gameManager.text.SetRawText(titleText, "データ引継ぎ", 36, false);
    gameManager.text.SetRawText(backButtonText, "戻る", 36, false);
    gameManager.text.SetRawText(versionText, "Ver " + Config.VersionName, 36, true);

    // isNone is true when a nonzero user id is saved, which shows publishButton; with user id 0,
    // publishButtonNone is shown instead.
    bool isNone = gameManager.saveData.userId != 0;

    publishButton.SetActive(isNone);
    publishButtonNone.SetActive(!isNone);

    loading.Close();

    transform.SetParent(parent, false);
    yield return Show();
    yield return new WaitWhile(() => isOpening);
  }

  public void OnClickPublishButton() {
    // The child modal's Open coroutine runs on this component, so it stops if this object is
    // destroyed or deactivated first.
    StartCoroutine(
        Instantiate(publishModal).GetComponent<TakeOverPublishModal>().Open(parent, gameManager));
  }

  public void OnClickInputButton() {
    StartCoroutine(
        Instantiate(inputModal).GetComponent<TakeOverInputModal>().Open(parent, gameManager));
  }

  public void OnClickBackButton() {
    StartCoroutine(Hide());
  }
}
