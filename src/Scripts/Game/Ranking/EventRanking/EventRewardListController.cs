/*
 * Creates one EventRewardListContent for each reward tier, in array order, and each one attaches
 * itself under the list content transform.
 */
using UnityEngine;
using CommonStartUp;
using UnityEngine.UI;

public class EventRewardListController : MonoBehaviour {

    [SerializeField]
    private GameObject listContentObj;

    [SerializeField]
    private Transform contentTF;

    public void Init(GameManager gameManager, Transform canvasTF, EventRankingResponseJSON.Reward[] rewardData) {
        foreach (EventRankingResponseJSON.Reward reward in rewardData) {
            Instantiate(this.listContentObj).GetComponent<EventRewardListContent>().Init(gameManager, this.contentTF, reward);
        }
    }
}
