/*
 * Shows the user's data transfer code, has a new code issued and sent to an entered mail address,
 * and copies the shown code to the clipboard. Open first posts a request with an empty address and
 * 0 to fill in the current code and the sender's domain, then shows the modal. The publish button
 * posts again with the entered address and 1, then replaces the shown code with the returned one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TakeOverPublishModal : IModal {
  [SerializeField] private Text descriptionText;
  [SerializeField] private Text warnigText;
  [SerializeField] private Text domainText;
  [SerializeField] private Text domainWarningText;
  [SerializeField] private Text titleText;
  [SerializeField] private Text publishText;
  [SerializeField] private Text takeOverCodeText;
  [SerializeField] private Text takeOverAdressText;
  [SerializeField] private Text copyText;

  [SerializeField] private Text takeOverCode;
  [SerializeField] private InputField takeOverAdress;

  private Transform parent;
  private GameManager gameManager;

  public IEnumerator Open(Transform parent, GameManager gameManager) {
    this.parent = parent;
    this.gameManager = gameManager;

    var loading = gameManager.modal.CreateLoading();
    loading.Open(parent);

    gameManager.text.SetRawText(publishText, "引継ぎコードを発行する", 32, false);
    gameManager.text.SetRawText(descriptionText, "アプリ内のデータを引き継ぐ為の大切な情報です。\r\n" +
        "メモやスクリーンショットを大切に保存してください。", 20, true);
    gameManager.text.SetRawText(warnigText, "引継ぎに必要な情報は第三者に公開しないでください。\n\r" +
        "以下のドメインから引継ぎコードが送信されます。", 20, true);
    gameManager.text.SetRawText(domainWarningText, "ドメイン拒否の解除をお願いいたします。", 20, true);
    gameManager.text.SetRawText(titleText, "データ引継ぎ", 36, false);
    gameManager.text.SetRawText(takeOverCodeText, "引継ぎコード");
    gameManager.text.SetRawText(takeOverAdressText, "引継ぎコード送信先のメールアドレスを入力してください。");
    gameManager.text.SetRawText(copyText, "引継ぎコードをコピーする", 32, false);


    // Sent with an empty address and 0, unlike the publish button's request, which sends the
    // entered address and 1.
    var loader = gameManager.api.Post(new UserTakeoverPasswordRequestJSON(string.Empty, 0));
    yield return loader.Send();
    // On an error the domain and code labels keep their prefab text, and the modal still opens.
    if (!loader.isError) {
      // Split('@')[1] takes the text after the first "@", so a sender of the form name@host is
      // shown as "@host".
      gameManager.text.SetRawText(domainText, "@" + loader.result.response.from_email.Split('@')[1], 20, true);
      gameManager.text.SetRawText(takeOverCode, loader.result.response.takeover_password, 32, true);
    }

    loading.Close();

    transform.SetParent(parent, false);
    yield return Show();
    yield return new WaitWhile(() => isOpening);
  }

  public void OnClickPublishButton() {
    StartCoroutine(OnClickPublishButtonInternal());
  }

  private IEnumerator OnClickPublishButtonInternal() {
    var loading = gameManager.modal.CreateLoading();
    loading.Open(parent);

    var loader = gameManager.api.Post(new UserTakeoverPasswordRequestJSON(takeOverAdress.text, 1));
    yield return loader.Send();

    // The overlay closes before the result is checked, so it is gone on both success and error.
    loading.Close();

    if (!loader.isError) {
      gameManager.text.SetRawText(takeOverCode, loader.result.response.takeover_password, 32, true);

      yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "引継ぎコードが発行されました。");
    }
  }

  public void OnClickCopyButton() {
    // Copies whatever the code label currently shows, which is its prefab text if the request in
    // Open failed.
    UniClipboard.SetText(takeOverCode.text);
    StartCoroutine(OnClickCopyButtonInternal());
  }

  private IEnumerator OnClickCopyButtonInternal() {
    yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "引継ぎコードをコピーしました。");
  }

  public void OnClickOkButton() {
    StartCoroutine(Hide());
  }
}
