/*
 * Fills a fixed set of booster buttons with the quantities the player owns and reports which ones
 * are switched on. Init gives every node the same click event and its owned count. SetNodesCount
 * later refreshes those counts. GetItemIdList collects the item ids of the selected nodes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

public class BoosterItemControllerEvent : UnityEvent
{
}

public class BoosterItemContentController : MonoBehaviour
{
	[SerializeField] private List<BoosterItemNode> nodeList = new List<BoosterItemNode> ();
	[SerializeField] private Text selectText;

	private BoosterItemControllerEvent onClick;

	public void Init (UserGoodsListResponseJSON.Response[] itemData, Transform transform, GameManager gameManager, bool isTutorial)
	{
		onClick = new BoosterItemControllerEvent ();

        // ブーストアイテムのすべてのノードに Init に渡す都合上、item の数を 0 で Init させる
        // レスポンスのブーストアイテム数から検索し、数が入ったデータを各ノードに入れていく
        for (int i = 0; i < nodeList.Count; i++) {
            // Each node is first set to zero so that a node with no matching response entry still
            // gets initialised. A match then initialises it again with that entry's owned count.
            nodeList[i].Init(0, transform, gameManager, isTutorial, onClick);
            for (int j = 0; j < itemData.Length; j++) {
                if (nodeList[i].GetBoostItemId() == itemData[j].goods_id) {
                    nodeList[i].Init (itemData[j].have_number, transform, gameManager, isTutorial, onClick);
				}
			}
		}	

		// The listener is added after the nodes have stored the event, which works because the
		// event is raised only from a node click. It hides every node's description.
		onClick.AddListener (SetNodesDescriptionImage);
	}

	public int[] GetItemIdList()
	{
		// Selection is read from each node's on-image enabled flag, and the ids come out in
		// nodeList order.
		return nodeList.Where (node => node.GetBoostBtnPressed ()).Select (node => node.GetBoostItemId ()).ToArray ();
	}

	void SetNodesDescriptionImage()
	{
		foreach (BoosterItemNode node in nodeList) {
			node.SetDescription ();
		}
	}

	public void SetNodesCount(UserGoodsListResponseJSON.Response[] itemData)
	{
        for (int i = 0; i < nodeList.Count; i++) {
            for (int j = 0; j < itemData.Length; j++) {
                if (nodeList[i].GetBoostItemId() == itemData[j].goods_id) {
                    nodeList[i].SetCount(itemData[j].have_number);
				}
			}
		}

	}

}
