/*
 * Pickup overview popup. Open shows a loading modal, loads the "bg" pickup image as the scroll
 * view background, then loads the GachaPickupImageList asset and adds one element per item before
 * showing itself and waiting until it closes. Each element gets its banner texture, the caller's
 * parent transform and the detail image names, so a tapped element can open its catalog modal
 * under the same parent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GachaPickupModal : IModal
{
	[SerializeField] ScrollRect scrollRect;
	[SerializeField] GameObject elementPrefab;
	
	Transform parent;
	GameManager gameManager;

	/// <summary>
	/// ピックアップ一括表示のポップアップ
	/// 
	/// アセットバンドルから情報を読み込んで表示する
	/// </summary>
	/// <returns>The open.</returns>
	/// <param name="parent">Parent.</param>
	/// <param name="gameManager">Game manager.</param>
	public IEnumerator Open(Transform parent, GameManager gameManager)
	{
		this.parent = parent;
		this.gameManager = gameManager;
		
		LoadingModal loading = gameManager.modal.CreateLoading ();
		loading.Open (parent, false);
		
		var backgroundLoader = gameManager.assetBundle.GachaPickupImage("bg");
		yield return backgroundLoader.Load();

		scrollRect.GetComponent<Image>().sprite = Sprite.Create(backgroundLoader.asset, new Rect(0, 0, backgroundLoader.asset.width, backgroundLoader.asset.height), Vector2.zero);
		
		var loader = gameManager.assetBundle.GachaPickupImageList();
		yield return loader.Load();
		
		// Elements are added one after another, each waiting for its own banner, so the scroll
		// order follows the order of the asset's items.
		for (int i = 0; i < loader.asset.items.Length; ++i) {
			yield return AddElement(loader.asset.items[i]);
		}

		// ロード終了
		loading.Close ();
		
		transform.SetParent (parent, false);
		yield return Show ();
		yield return new WaitWhile (() => isOpening);
	}
	
	IEnumerator AddElement (GachaPickupImageList.Item item)
	{
		var loader = gameManager.assetBundle.GachaPickupImage (item.imageName);
		yield return loader.Load ();

		var element = Instantiate (elementPrefab).GetComponent<GachaPickupModalElement> ();
		element.Init (parent, gameManager, loader.asset, item.detailBackgroundName, item.detailContentName);
		element.transform.SetParent (scrollRect.content.transform, false);
	}

	public void OnClickCloseButton()
	{
		StartCoroutine (Hide ());
	}
}
