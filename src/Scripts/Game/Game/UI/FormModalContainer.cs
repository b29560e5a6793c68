/*
 * Drives a text-entry dialog. Init sets the labels and starting text and returns this for
 * chaining, and Open shows the wrapped formModal and waits until it closes. On OK, empty input
 * only shows the warning; any other input goes to ConfirmText, which checks the length and asks
 * for confirmation. A caller reads text and isOK after Open returns. They change only when the
 * user confirms, and cancel leaves both as they were.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FormModalContainer : MonoBehaviour {
    [SerializeField]
    private IModal formModal;

    [SerializeField]
    private InputField inputField;
    [SerializeField]
    private GameObject warning;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text limitText;
    [SerializeField]
    private Text okBtnText;
    [SerializeField]
    private Text closeBtnText;

    private GameManager gameManager;
    private Transform parent;

    private int characterLimit;

    /// <summary>
    /// Starts as the value passed to Init and is replaced only by confirmed input.
    /// </summary>
    public string text { get; private set; }
    public bool isOK { get; private set; }

    public FormModalContainer Init(GameManager gameManager, string text, string title, int characterLimit) {
        this.gameManager = gameManager;
        this.text = text;
        this.characterLimit = characterLimit;

        gameManager.text.SetRawText(limitText, "最大" + characterLimit + "文字", 16, false);
        gameManager.text.SetRawText(titleText, title, 32, false);
        gameManager.text.SetRawText(okBtnText, "確認", 32, false);
        gameManager.text.SetText(closeBtnText, "CANCEL", 32, false);

        return this;
    }
    public IEnumerator Open(Transform parent) {
        this.parent = parent;
        transform.SetParent(parent, false);
        yield return formModal.Show();
        yield return new WaitWhile(() => formModal.isOpening);
    }
    private IEnumerator ConfirmText() {
        // Length counts UTF-16 chars; with a limit of 10, an 11-character entry gets the alert and
        // the dialog stays open for editing.
        if (inputField.text.Length > characterLimit) {
            var alert = gameManager.modal.CreateAlert();
            yield return alert.OpenWithRawText(parent, "最大" + characterLimit + "文字です。");
            yield break;
        }

        var confirm = gameManager.modal.CreateConfirm(); 
        yield return confirm.OpenWithRawText(parent, inputField.text + "\nで本当によろしいですか？");

        if (confirm.isOK) {
            // Both fields are set before Hide starts, so they hold the confirmed values by the
            // time Open's wait ends.
            isOK = confirm.isOK;
            text = inputField.text;
            yield return formModal.Hide(true);
        }
    }
    public void OnOkButton() {
        if (!string.IsNullOrEmpty(inputField.text)) {
            warning.SetActive(false);
            StartCoroutine(ConfirmText());
        }
        else {
            warning.SetActive(true);
        }
    }
    public void OnClickCancelButton() {
       StartCoroutine(formModal.Hide(true));
    }
}
