/*
 * Holds one gacha draw option. Init writes its count and price labels and shows the free balloon
 * when the draw is free, and a click forwards the stored id, price, run count and free flag to its
 * GachaContent.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaButton : MonoBehaviour {
	[SerializeField]
	private GameObject freeBalloonObject;
	[SerializeField]
	private Text countText;
	[SerializeField]
	private Text priceText;

	int id;
	int price;
	int execute;
	bool isFree;

	GachaContent content;

	public void Init(int _count, int _price, int _id, int _execute_count, bool _isFree, GachaContent _content)
	{
		countText.text = _count + "回";
		priceText.text = "x" + _price;

		price = _price;
		id = _id;
		content = _content;
		execute = _execute_count;
		isFree = _isFree;

		freeBalloonObject.SetActive(isFree);
	}

	public void OnClickGacha()
	{
		content.OnClickGacha(id, price, execute, isFree);
	}
}
