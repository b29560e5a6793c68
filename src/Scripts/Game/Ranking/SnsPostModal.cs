/*
 * Asks whether to share a social media post in exchange for a bonus. Init stores the incentive
 * details and resets isOK, and Open fills the texts for the given type behind a loading overlay
 * and waits until the modal closes. Each of the two buttons sets isOK and then hides and destroys
 * the modal. Callers read isOK after Open returns to learn whether share was chosen.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using CommonStartUp;
using Global;

public class SnsPostModal : IModal {

    [SerializeField, Header("LocalizeText")]
    private Text title;

    [SerializeField]
    private Text description;

    [SerializeField]
    private Text countText;

    [SerializeField]
    private Text restBonusCount;

    [SerializeField]
    private Text cancelBtnText;

    [SerializeField]
    private Text shareBtnText;

    [SerializeField]
    private Image thumbnail;

    public bool isOK { get; private set; }

    GameManager gameManager;

    SNSIncentiveDetailResponseJSON.Response response;

    public SnsPostModal Init(GameManager gameManager, SNSIncentiveDetailResponseJSON.Response response) {
        this.gameManager = gameManager;
        this.response = response;
        this.isOK = false;
        return this;
    }

    public IEnumerator Open(Transform parent, int type) {
        LoadingModal loading = this.gameManager.modal.CreateLoading();
        loading.Open(parent, false);
        this.SetText(type);
        this.transform.SetParent(parent, false);
        loading.Close();
        yield return this.Show();
        yield return new WaitWhile(() => this.isOpening);
    }

    private void SetText(int type) {
        // The description puts the goods name and the count in the highlight colour, so a
        // give_count of 3 becomes a coloured "3個" between the fixed phrases.
        StringBuilder bonusText = new StringBuilder().Append("投稿すると")
            .Append(this.gameManager.text.GetText(GameTextKey.GetNameKey(this.response.goods_type_id, this.response.goods_id))
            .ChangeColor("#ff0156")).Append("が\n")
            .Append((this.response.give_count + "個").ChangeColor("#ff0156")).Append("もらえるよ♪");

        // The remaining count is shown as given, with no upper or lower limit applied here.
        this.gameManager.text.SetRawText(this.restBonusCount, this.response.rest_count.ToString(), 24, true);
        // The title key is built by appending an underscore and the type number to the base key,
        // so each type needs its own text entry.
        this.gameManager.text.SetText(this.title, GameTextKey.SNS_MODAL_TEXT + "_" + type, 28);
        this.gameManager.text.SetRawText(this.countText, this.response.give_count.ToString(), 22);
        this.gameManager.text.SetRawText(this.description, bonusText.ToString(), 28, true);
        this.gameManager.text.SetText(this.cancelBtnText, GameTextKey.CLOSE, 36);
        this.gameManager.text.SetRawText(this.shareBtnText, "シェア", 36);
    }

    public void OnClickCancelBtn() {
        this.isOK = false;
        StartCoroutine(Hide(true));
    }

    public void OnClickShare() {
        // isOK is set before Hide starts, so it already holds its final value when Open returns.
        this.isOK = true;
        StartCoroutine(Hide(true));
    }
}
