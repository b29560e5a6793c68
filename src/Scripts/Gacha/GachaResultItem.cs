/*
 * One result cell. Init shows the item's thumbnail, the new badge and one active star per point of
 * rare, and by default grows the cell from zero to full scale over half a second. End resets the
 * cell to hidden and blank. A tap activates the detail object given through SetDetailObject and
 * fills it with the item.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static GachaScene;

public class GachaResultItem : MonoBehaviour
{
	[SerializeField] Image thumbnail;
	[SerializeField] GameObject newIcon;
	[SerializeField] GameObject[] starIcon;
	GameObject detail;
	GachaItem item;
	
	/// <summary>
	/// GachaResultItem初期化処理
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="isAnim">IsAnim.</param>
	public void Init(GachaItem item, bool isAnim = true, bool isNativeSize = false)
	{
		this.item = item;
		thumbnail.sprite = item.thumbnail;
		
		thumbnail.preserveAspect = true;
		if (isNativeSize) {
			thumbnail.SetNativeSize ();
		}
		
		newIcon.SetActive(item.isNew);
		
		// All stars are cleared first, so a reused cell keeps none from an earlier item; rare must
		// not exceed starIcon.Length.
		for (int i = 0; i < starIcon.Length; i++) {
			starIcon [i].SetActive(false);
		}
		
		for (int i = 0; i < item.rare; ++i) {
			starIcon[i].SetActive(true);
		}
		
		if (isAnim) {
			transform.localScale = Vector3.zero;
			StartCoroutine(ShowAnim());
		}
	}

	/// <summary>
	/// ガチャ結果モーダル内アイテム表示時のアニメーション
	/// </summary>
	/// <returns>The anim.</returns>
	public IEnumerator ShowAnim()
	{
		const float ANIMATION_DURATION = 0.5f;
		float startTime = Time.time;
		float currentTime = 0;

		while (currentTime <= 1)
		{
			// currentTime is the fraction of the duration that has passed; after the loop, scale
			// is set exactly to one.
			currentTime = (Time.time - startTime) / ANIMATION_DURATION;
			this.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, currentTime);
			yield return null;
		}

		this.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// GachaResultItem終了
	/// </summary>
	public void End()
	{
		transform.localScale = Vector3.zero;
		thumbnail.sprite = null;
		newIcon.SetActive(false);
		
		foreach (GameObject o in starIcon) {
			o.SetActive(false);
		}
	}

	public void SetDetailObject(GameObject detail)
	{
		this.detail = detail;
	}

	public void OnClickShowDetail()
	{
		// SetDetailObject must be called before the first tap.
		detail.SetActive(true);
		detail.GetComponent<GachaDetail>().Init(item);
	}
}
