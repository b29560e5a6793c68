/*
 * Tutorial name form. The typed name is checked for emptiness and the 10-character limit,
 * confirmed in a dialog, then sent to the server with a fixed profile text and a push token. When
 * an SNS login exists, the Facebook user id and access token are sent as well. On success the
 * returned data is applied, a NavigateUserModal is created under the separate navigation parent,
 * and this form destroys itself; on an error the form stays open.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialFormModal : MonoBehaviour {
  [SerializeField] private GameObject navigateUserModalPrefab;

  [SerializeField] private InputField inputField;

  [Header("LocalizingTextList")]
  [SerializeField] private Text request;
  [SerializeField] private Text placeholder;
  [SerializeField] private GameObject warning;
  [SerializeField] private Text limit;
  [SerializeField] private Text okBtn;

  private GameManager gameManager;
  private float areaMapOffsetY;
  private GameObject firstStage;
  private Transform parent;
  private Transform navigateUserParent;
  private int characterLimit = 10;

  /// <summary>
  /// Init only sets texts and stores values; Open must be called afterwards to supply the two
  /// parents used by the later modals.
  /// </summary>
  public TutorialFormModal Init(GameManager gameManager, float areaMapOffsetY, GameObject firstStage) {
    this.gameManager = gameManager;
    this.areaMapOffsetY = areaMapOffsetY;
    this.firstStage = firstStage;

    gameManager.text.SetRawText(request, "あなたの名前を教えてね");
    gameManager.text.SetRawText(placeholder, string.Empty, 32, true);
    gameManager.text.SetRawText(warning.GetComponent<Text>(), "名前を入力してください", 20, true);
    // The label is built from characterLimit, giving "＊最大10文字".
    gameManager.text.SetRawText(limit, "＊最大" + characterLimit + "文字", 16, true);

    return this;
  }

  public void Open(Transform parent, Transform navigateUserParent) {
    this.parent = parent;
    this.navigateUserParent = navigateUserParent;
    transform.SetParent(parent, false);
  }

  public void Close() {
    Destroy(gameObject);
  }

  private IEnumerator MoveNextModal() {
    var loading = gameManager.modal.CreateLoading();
    loading.Open(parent);
    var profile = "よろしくお願いします♪";

    if (gameManager.sns.IsLoggedIn()) {
      var json = new UserEditRequestWithSnsAccountJSON(inputField.text, profile);
      // The push token is sent empty when notifications are turned off in the saved settings.
      if (gameManager.saveData.Notification) {
        json.SetPushToken(gameManager.notification.token);
      } else {
        json.SetPushToken(string.Empty);
      }
      json.SetFacebookAccount(gameManager.sns.GetUserId(), gameManager.sns.GetAccessToken());

      var request = gameManager.api.Post(json);
      yield return request.Send();

      // On an error the loading overlay closes and the form stays open for another try.
      if (request.isError) {
        loading.Close();
        yield break;
      }

      gameManager.data.Apply(request.result);

    } else {
      var json = new UserEditRequestJSON(inputField.text, profile);

      if (gameManager.saveData.Notification) {
        json.SetPushToken(gameManager.notification.token);
      } else {
        json.SetPushToken(string.Empty);
      }

      var request = gameManager.api.Post(json);
      yield return request.Send();

      if (request.isError) {
        loading.Close();
        yield break;
      }

      gameManager.data.Apply(request.result);
    }

    loading.Close();
    // The navigation modal's Init is waited for before this form destroys itself.
    yield return Instantiate(navigateUserModalPrefab).GetComponent<NavigateUserModal>()
        .Init(gameManager, areaMapOffsetY, firstStage, navigateUserParent);
    Close();
  }

  private IEnumerator ConfirmName() {
    // Length counts UTF-16 code units, so a 10-unit name passes while 11 units shows the limit
    // alert without any confirm dialog; a character outside the basic plane counts as two.
    if (inputField.text.Length > characterLimit) {
      AlertModal alert = gameManager.modal.CreateAlert();
      yield return alert.OpenWithRawText(parent, "最大" + characterLimit + "文字です。");
    } else {
      ConfirmModalContainer confirm = gameManager.modal.CreateConfirm();
      yield return confirm.OpenWithRawText(
          parent,
          inputField.text.ChangeColor("#ff0156") + "で\n本当によろしいですか？");

      // Cancelling the confirm returns to the form with the typed name unchanged.
      if (confirm.isOK) {
        yield return MoveNextModal();
      }
    }
  }

  public void OnOkButton() {
    // Only an empty field shows the warning; a name made only of spaces passes this check.
    if (!string.IsNullOrEmpty(inputField.text)) {
      warning.SetActive(false);
      StartCoroutine(ConfirmName());
    } else {
      warning.SetActive(true);
    }
  }
}
