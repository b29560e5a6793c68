/*
 * Builds one gacha banner page. The Init coroutine loads the banner thumbnail for its type and
 * looks up a matching notice to decide whether the catalog button shows. It then writes the period
 * label from the first entry and adds one GachaButton per entry. Buttons call back into
 * OnClickGacha, which hands the draw to the GachaTopPhase, and the catalog and odds buttons open
 * modals under the parent transform.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GachaContent : MonoBehaviour {

	[SerializeField]
	private Image thumbnail;

	[SerializeField]
	private GameObject catalogButtonObject;

	[SerializeField]
	private GameObject limitedPeriod;
	[SerializeField]
	private Text limitedPeriodLabel;

	[SerializeField]
	private Transform buttonParent;

	[SerializeField]
	private GameObject buttonPrefab;

	[SerializeField]
	private GameObject catalogPrefab;

	[SerializeField]
	private GameObject pickupPrefab;

	[SerializeField]
	private GameObject oddsPrefab;

	int type;

	GachaTopPhase topPhase;

	Transform parent;
	GameManager gameManager;

	NoticeData noticeData;

	public IEnumerator Init(int type, GachaListResponseJSON.Response[] data, NoticeListResponseJSON json, GameManager gameManager, GachaTopPhase top, Transform parent)
	{
		this.type = type;
		this.parent = parent;
		this.gameManager = gameManager;

		var loader = gameManager.assetBundle.GachaBigThumbnail(type);
		yield return loader.Load();
		var thumb = Sprite.Create(loader.asset, new Rect(0, 0, loader.asset.width, loader.asset.height), Vector2.zero);
		thumbnail.sprite = thumb;
		thumbnail.SetNativeSize();

		noticeData = null;
		if(json != null){
			// Only notices with notice_type 1 reach the title check. Their title must parse as an
			// integer or int.Parse throws, and the first one whose value equals type supplies the
			// JSON notice data.
			var arrResults = json.response.results
				.Where(result => result.notice_type == 1)
				.Where(result => int.Parse(result.title) == type)
				.Select(result => result.description);

			var descriptions = arrResults.ToArray();

			if (descriptions.Length > 0)
			{
				noticeData = JsonUtility.FromJson<NoticeData>(descriptions[0]);
			}
		}

		if (noticeData == null)
		{
			catalogButtonObject.SetActive(false);
		}

		if(data.Length > 0){
			//	期間の表示
			StringBuilder sb = new StringBuilder();
			System.DateTime start = System.DateTime.Parse(data[0].start_at);
			System.DateTime end = System.DateTime.Parse(data[0].end_at);
			// Start and end come from the first entry only, and a start year below this cutoff
			// hides the period panel instead. Minutes are zero-padded but hours are not, so 9
			// hours 5 minutes prints as 9:05.
			if(start.Year >= 2017){
				sb
					.Append("期間: ")
					.Append(start.Month).Append("/").Append(start.Day)
					.Append(" ").Append(start.Hour).AppendFormat(":{0:00}", start.Minute)
					.Append(" ～ ")
					.Append(end.Month).Append("/").Append(end.Day)
					.Append(" ").Append(end.Hour).AppendFormat(":{0:00}", end.Minute);

				limitedPeriodLabel.text = sb.ToString();

			}else{
				limitedPeriod.SetActive(false);
			}
		}


		// Set only after the thumbnail load has finished.
		topPhase = top;

		foreach(var item in data)
		{
			var gachaButton = Instantiate(buttonPrefab);
			// A button is free while the free draws used are fewer than the free draws allowed.
			gachaButton.GetComponent<GachaButton>().Init(item.display_count, item.price, item.id, item.execute_count, item.current_free_count < item.free_count, this);
			gachaButton.transform.SetParent(buttonParent);
			// SetParent without a second argument keeps the world scale, so the local scale is
			// reset to one.
			gachaButton.transform.localScale = Vector3.one;
		}
	}

	public void OnClickGacha(int id, int price, int execute_count, bool is_free)
	{
		topPhase.OnClickGacha(id, price, 3, execute_count, is_free);
	}

	public void OnClickCatalogButton()
	{
		StartCoroutine(OnClickCatalogButtonInternal());
	}

	private IEnumerator OnClickCatalogButtonInternal()
	{
		if (type == 0)
		{
			yield return Instantiate(pickupPrefab).GetComponent<GachaPickupModal>().Open(parent, gameManager);
		}
		else
		{
			// noticeData is read here, and Init leaves it null only when it also hides the catalog
			// button.
			yield return Instantiate(catalogPrefab).GetComponent<GachaCatalogModal>().Open(parent, gameManager, noticeData.detail.background, noticeData.detail.content);
		}
	}

	public void OnClickOddsButton()
	{
		StartCoroutine(OnClickOddsButtonInternal());
	}

	private IEnumerator OnClickOddsButtonInternal()
	{
		// The odds text key ends in the type, so type 2 reads GACHA_ODDS_2.
		yield return Instantiate(oddsPrefab).GetComponent<GachaOddsModal>().Init(gameManager.text).Open(parent, "GACHA_ODDS_" + type);
	}
}
