/*
 * Lets the user enter a mail address and a transfer code and posts them to the server to take over
 * another account's data. Open fills the labels and shows the modal. The OK handler checks the
 * input and sends the request. On success it applies the returned data, stores the new user id,
 * re-initialises the API client with it, shows the completion alert and then hides.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TakeOverInputModal: IModal {

  [SerializeField] private GameObject takeOverAlertModalPrefab;

  [SerializeField] private Text descriptionText;
  [SerializeField] private Text titleText;
  [SerializeField] private Text okButtonText;
  [SerializeField] private Text closeButtonText;
  [SerializeField] private Text takeOverCodeText;
  [SerializeField] private Text takeOverAdressText;

  [SerializeField] private InputField takeOverCode;
  [SerializeField] private InputField takeOverAdress;

  private Transform parent;
  private GameManager gameManager;

  public IEnumerator Open(Transform parent, GameManager gameManager) {
    this.parent = parent;
    this.gameManager = gameManager;

    var loading = gameManager.modal.CreateLoading();
    loading.Open(parent);

    gameManager.text.SetRawText(descriptionText, "以下のフォームに引継ぎコードを入力して、送信ボタンをTAPしてください。", 28, true);
    gameManager.text.SetRawText(titleText, "データ引継ぎ", 36, false);
    gameManager.text.SetText(closeButtonText, "CLOSE", 32, false);
    gameManager.text.SetRawText(okButtonText, "送信", 32, false);
    gameManager.text.SetRawText(takeOverCodeText, "引継ぎコード");
    gameManager.text.SetRawText(takeOverAdressText, "メールアドレス");

    loading.Close();

    transform.SetParent(parent, false);
    yield return Show();
    yield return new WaitWhile(() => isOpening);
  }

  public void OnClickOkButton() {
    StartCoroutine(OnClickOkButtonInternal());
  }

  public IEnumerator OnClickOkButtonInternal() {
    // The address check only looks for an "@". It runs before the empty-code check, so an empty
    // form reports the address error first.
    if (!takeOverAdress.text.Contains("@")) {
      yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "メールアドレスが間違ってます。\n" +
          "正しいメールアドレスを入力してください。");
      yield break;
    }

    if (takeOverCode.text == string.Empty) {
      yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "引継ぎコードが入力されてません。");
      yield break;
    }

    var loader = gameManager.api.Post(new UserTakeoverRequestJSON(string.Empty, takeOverAdress.text, takeOverCode.text));
    yield return loader.Send();
    // On an error nothing is applied and the modal stays open for another try.
    if (!loader.isError) {
      gameManager.data.Apply(loader.result);
      // int.Parse throws if user_id is not a decimal integer, which would end the coroutine before
      // the API client is re-initialised.
      gameManager.saveData.userId = int.Parse(loader.result.response.user_id);
      // The API client receives the new user id right after it is saved, before any further
      // request is sent.
      gameManager.api.Init(gameManager.saveData.deviceId, gameManager.saveData.userId);
      yield return Instantiate(takeOverAlertModalPrefab).GetComponent<TakeOverAlertModal>()
          .Init(gameManager).Open(parent);
      // This modal hides only after the completion alert has been closed.
      StartCoroutine(Hide());
    }
  }

  public void OnClickCloseButton() {
    StartCoroutine(Hide());
  }
}
