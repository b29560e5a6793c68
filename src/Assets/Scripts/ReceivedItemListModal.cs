/*
 * Lists received items in one text block and waits until the modal closes. Init must supply the
 * text manager first, and it returns the modal for chaining.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ReceivedItemListModal : IModal
{
	[SerializeField]
	private Text listText;
	private GameTextManager textManager;

	public ReceivedItemListModal Init (GameTextManager textManager)
	{
		this.textManager = textManager;
		return this;
	}
	
	public IEnumerator Open (MessageReceiveMultipleResponseJSON.Receive_list[] dataList, Transform canvasTF)
	{
		StringBuilder _list = new StringBuilder();
		foreach (MessageReceiveMultipleResponseJSON.Receive_list data in dataList)
		{
			// Each entry becomes one line: the item name from its goods type and id, "x", the
			// count and 個, run through ChangeColor, then a newline.
			_list.Append((textManager.GetText(GameTextKey.GetNameKey(data.goods_type_id, data.goods_id)) + "x" + data.give_count + "個").ChangeColor("#ff0156")).Append("\n");
		}
		// With an empty list, only this closing phrase is shown.
		_list.Append("をもらいました！");
		textManager.SetRawText(listText, _list.ToString(), 24);

		transform.SetParent(canvasTF, false);
		yield return Show();
		yield return new WaitWhile(() => isOpening);
	}

	public void OnClose ()
	{
		StartCoroutine(Hide(true));
	}
}
