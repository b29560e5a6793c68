/*
 * Builds one reward tier in the reward list. It writes a rank range label, creates a reward node
 * for each goods entry, and parents itself under the scroll content.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using CommonStartUp;
using Global;

public class EventRewardListContent : MonoBehaviour {

    [SerializeField]
    private GameObject nodeObj;

    [SerializeField]
    private Transform contentTF;

    [SerializeField]
    private Text rankText;

    public void Init(GameManager gameManager, Transform scrollContentTF, EventRankingResponseJSON.Reward rewardData) {
        StringBuilder rankTexts = new StringBuilder();
        rankTexts.Append(rewardData.from);
        // Equal bounds show a single rank, so from 1 to 1 gives "1" while 4 to 10 gives "4 〜 10",
        // each followed by the localized rank suffix.
        if (rewardData.from != rewardData.to) {
            rankTexts.Append(" 〜 ").Append(rewardData.to);
        }

        gameManager.text.SetRawText(this.rankText, rankTexts.ToString() + gameManager.text.GetText(GameTextKey.RANK), 28);

        foreach (EventRankingResponseJSON.Goods goods in rewardData.goods_list) {
            EventRewardListNode node = Instantiate(this.nodeObj).GetComponent<EventRewardListNode>().Init(gameManager, this.contentTF, goods);
            // The last goods node hides its dotted divider so that no line trails the tier.
            if (goods.Equals(rewardData.goods_list.Last())) {
                node.ShowDotLine(false);
            }
        }

        this.transform.SetParent(scrollContentTF, false);
    }
}
