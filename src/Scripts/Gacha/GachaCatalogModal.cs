/*
 * Detail popup for one pickup entry. Open shows a loading modal and, when both image names are
 * given, downloads the content and background textures from the campaign modal media path and
 * sizes each image to its texture. It then reparents itself under the caller's transform and runs
 * the shared show animation. The coroutine ends only once isOpening turns false, so a caller that
 * yields on Open resumes after OnClickCloseButton has started Hide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GachaCatalogModal : IModal
{
	[SerializeField] Image background;
	[SerializeField] Image image;
	Transform parent;

	/// <summary>
	/// ピックアップ一括表示の各項目をタップして開く詳細ポップアップ
	/// 
	/// awsからそれぞれのバナーをタップした場合の画像をダウンロードし表示する
	/// </summary>
	/// <returns>The open.</returns>
	/// <param name="parent">Parent.</param>
	/// <param name="gameManager">Game manager.</param>
	/// <param name="backgroundImageName">Background image name.</param>
	/// <param name="contentImageName">Content image name.</param>
	public IEnumerator Open(Transform parent, GameManager gameManager, string backgroundImageName, string contentImageName)
	{
		this.parent = parent;
		
		LoadingModal loading = gameManager.modal.CreateLoading ();
		loading.Open (parent, false);
		
		// If either name is null or empty, nothing is downloaded and the modal opens with the
		// sprites the prefab already holds.
		if (!string.IsNullOrEmpty (backgroundImageName) && !string.IsNullOrEmpty (contentImageName)) {

			// コンテンツ用の画像をダウンロードする
			var _requestThumbnail = new WebRequestUtil.TextureRequest (Config.MediaURLWithHost + "/images/campaign/modal/" + contentImageName);
			yield return _requestThumbnail.Send ();
			image.sprite = _requestThumbnail.sprite;
			image.SetNativeSize ();
			
			// 背景画像をダウンロードし背景にセットする
			var _requestBackground = new WebRequestUtil.TextureRequest (Config.MediaURLWithHost + "/images/campaign/modal/" + backgroundImageName);
			yield return _requestBackground.Send ();
			background.sprite = _requestBackground.sprite;
			background.SetNativeSize ();
		}

		// ロード終了
		loading.Close ();
		
		transform.SetParent (parent, false);
		yield return Show ();
		yield return new WaitWhile (() => isOpening);
	}
	
	public void OnClickCloseButton()
	{
		StartCoroutine (Hide ());
	}
}
