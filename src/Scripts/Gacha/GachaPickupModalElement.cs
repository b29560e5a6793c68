/*
 * One banner in the pickup overview. Init stores the parent, the manager and the detail image
 * names and shows the banner texture. OnClick opens a GachaCatalogModal under the stored parent
 * only when both detail names are non-empty.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GachaPickupModalElement : MonoBehaviour
{
	[SerializeField] GameObject catalogPrefab;
	Transform parent;
	GameManager gameManager;
	string backgroundImageName;
	string contentImageName;
	bool hasDetail;

	/// <summary>
	/// ピックアップ一括表示の各項目を初期化する
	/// 
	/// 詳細用の画像名が両方指定されていればタップで詳細ポップアップを開ける
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="gameManager">Game manager.</param>
	/// <param name="image">Image.</param>
	/// <param name="backgroundImageName">Background image name.</param>
	/// <param name="contentImageName">Content image name.</param>
	public void Init(Transform parent, GameManager gameManager, Texture2D image, string backgroundImageName, string contentImageName)
	{
		this.parent = parent;
		this.gameManager = gameManager;
		this.backgroundImageName = backgroundImageName;
		this.contentImageName = contentImageName;
		// This is the same non-empty test that GachaCatalogModal applies before downloading, so
		// tapping a banner that lacks either name does nothing.
		hasDetail = !string.IsNullOrEmpty (backgroundImageName) && !string.IsNullOrEmpty (contentImageName);
		GetComponent<Image>().sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), Vector2.zero);
	}

	public void OnClick()
	{
		if (hasDetail)
		{
			StartCoroutine (OnClickInternal());
		}
	}
	
	IEnumerator OnClickInternal()
	{
		// A new catalog instance is created for each tap.
		yield return Instantiate (catalogPrefab).GetComponent<GachaCatalogModal> ().Open (parent, gameManager, backgroundImageName, contentImageName);
	}
}
