/*
 * Shows one reward line: the localized goods name and a quantity, then attaches under the tier
 * content.
 */
using UnityEngine;
using UnityEngine.UI;
using Global;
using CommonStartUp;

public class EventRewardListNode : MonoBehaviour {

    [SerializeField]
    private GameObject dotLineObj;

    [SerializeField]
    private Text itemName;

    [SerializeField]
    private Text quantityText;

    public EventRewardListNode Init(GameManager gameManager, Transform contentTF, EventRankingResponseJSON.Goods data) {
        gameManager.text.SetText(this.itemName, GameTextKey.GetNameKey(data.goods_type_id, data.goods_id), 20);
        // Goods type 11 shows the count followed by the localized worth text; any other type shows
        // "x" and the count, so 5 becomes "x5".
        if (data.goods_type_id == 11) {
            gameManager.text.SetRawText(this.quantityText, data.give_count + gameManager.text.GetText(GameTextKey.YEN_WORTH), 20);
        } else {
            gameManager.text.SetRawText(this.quantityText, "x" + data.give_count, 20);
        }

        this.transform.SetParent(contentTF, false);

        return this;
    }

    public void ShowDotLine(bool isShowing) {
        this.dotLineObj.SetActive(isShowing);
    }
}
