/*
 * Confirms that a heart was sent and describes the reward for sending one. Init fills the title,
 * description and note from fixed text and game data, then returns the modal so Open can be
 * chained. Open parents the modal, records an analytics event, shows it and waits until it closes.
 * OnOK hides it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmSendHeartModal : IModal
{
    [Header("LocalizeTextList")]
    [SerializeField] Text title;
    [SerializeField] Text description;
    [SerializeField] Text note;
    [SerializeField] Text confirmButtonText;

    GameManager gameManager;
    Transform parent;

    /// <summary>
    /// Must run before Open, which relies on the parent and game manager stored here.
    /// </summary>
    public ConfirmSendHeartModal Init(GameManager gameManager, Transform parent)
    {
        this.gameManager = gameManager;
        this.parent = parent;
        gameManager.text.SetRawText(title, "ハートをプレゼントしたよ。", 30, false);
        // The description names the incentive item through its localized name key and appends its
        // count with "個". The item and the count are both colored with the same ChangeColor code.
        gameManager.text.SetRawText(
            description,
            new System.Text
                .StringBuilder()
                .Append("ハートをプレゼントすると\n")
                .Append(gameManager.text.GetText(GameTextKey.GetNameKey(gameManager.data.cadge_incentive_item_kind, gameManager.data.cadge_incentive_item_id)).ChangeColor("#ff0156"))
                .Append("が")
                .Append((gameManager.data.cadge_incentive_item_number + "個").ChangeColor("#ff0156"))
                .Append("もらえるよ♪")
                .ToString(),
            24, true
        );
        // The resend interval comes from game data in hours; e.g. 24 gives "24時間に1回", highlighted.
        gameManager.text.SetRawText(note, "※同じ人にハートを送れるのは" + (gameManager.data.send_heart_interval.ToString() + "時間に1回").ChangeColor("#ff0156") + "です。", 24, true);        
        return this;
    }

    public IEnumerator Open()
    {
        transform.SetParent(parent, false);
        // add analytics
        gameManager.analytics.TrackHeartSendEvent();
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }

    public void OnOK()
    {
        StartCoroutine(Hide(true));
    }
}
