/*
 * Confirms that a data transfer has finished and warns that the transfer code just used is now
 * invalid and must be reissued before any later transfer. Init must run before Open so the text
 * helper is set, and Open's coroutine ends only once OK closes the modal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TakeOverAlertModal: IModal {
  [SerializeField] private Text bodyText;
  private GameManager gameManager;

  public TakeOverAlertModal Init(GameManager gameManager) {
    this.gameManager = gameManager;
    return this;
  }

  public IEnumerator Open(Transform parent) {
    transform.SetParent(parent, false);
    gameManager.text.SetRawText(bodyText, "データ引き継ぎが完了しました。\n\n" +
        "注意！！\n" + "今回ご利用になりました引継ぎコードが\n無効化されました。".ChangeColor("#ff0156") + "\n\n" +
        "引継ぎコードの利用は一度のみとなり、\nその後はご利用頂けません。\n" +
        "再度ご利用の場合は、引き継ぎコードを\n新しく発行してください。", 28, true);
    yield return Show();
    yield return new WaitWhile(() => isOpening);
  }

  public void OnClickOKButton() {
    StartCoroutine(Hide());
  }
}
