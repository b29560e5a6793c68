/*
 * Shows one garden owner in the stroll or ranking list: name, like count, rank badge, a marker for
 * the viewer's own garden, and either a visit or a screenshot button. Init fills the labels at
 * once. Load, called later by the list view, downloads the garden screenshot and then the user
 * thumbnail in sequence, and the loaded flags let a repeated Load skip finished downloads. The
 * buttons change scene to the visited garden or to the viewer's own screenshot page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

// ストローリング＆ランキング画面のリスト要素
public class StrollListElement : MonoBehaviour
{
	[SerializeField] private RawImage screenshot = null;
	[SerializeField] private RawImage thumbnail = null;
	[SerializeField] private Text nameLabel = null;
	[SerializeField] private Text likeCounter = null;
	[SerializeField] private Button visitButton = null;
	[SerializeField] private Button screenshotButton = null;
	[SerializeField] private GameObject rankingPanelObject = null;
	[SerializeField] private Image rankingIcon = null;
	[SerializeField] private Text rankingCounter = null;
	[SerializeField] private GameObject myGardenPanelObject = null;
	[Header("Sprite")]
	[SerializeField] private Sprite rankingIcon1st = null;
	[SerializeField] private Sprite rankingIcon2nd = null;
	[SerializeField] private Sprite rankingIcon3rd = null;

	private GameManager gameManager;
	private int userId;
	private string thumbnailURL;
	private bool isScreenshotLoaded;
	private bool isUserThumbnailLoaded;

	// メソッド
	public void Init(GameManager gameManager, int userId, string thumbnailURL, string name, int likeCount, bool showScreenshotButton, int rank, bool isMine)
	{
		// メンバ初期化
		this.gameManager = gameManager;
		this.userId = userId;
		this.thumbnailURL = thumbnailURL;
		isScreenshotLoaded = false;
		isUserThumbnailLoaded = false;

		// UI初期化
		nameLabel.text = name;
		likeCounter.text = likeCount.ToString();
		visitButton.gameObject.SetActive(!showScreenshotButton);
		screenshotButton.gameObject.SetActive(showScreenshotButton);
		// Rank 0, which the search list passes, hides the ranking panel entirely.
		rankingPanelObject.SetActive(0 < rank);

		// ランキング
		if (1 <= rank && rank <= 3)
		{
			switch (rank)
			{
				case 1: rankingIcon.sprite = rankingIcon1st; break;
				case 2: rankingIcon.sprite = rankingIcon2nd; break;
				case 3: rankingIcon.sprite = rankingIcon3rd; break;
				default: break;
			}
			rankingCounter.text = string.Empty;
		}
		else
		{
			rankingIcon.enabled = false;
			rankingCounter.text = rank.ToString();
		}

		// 自分のガーデンかの判定
		myGardenPanelObject.SetActive(isMine);
	}

	public IEnumerator Load()
	{
		if (!isScreenshotLoaded)
		{
			yield return LoadScreenshot();
		}

		if (!isUserThumbnailLoaded)
		{
			yield return LoadUserThumbnail();
		}
	}

	private IEnumerator LoadScreenshot()
	{
		// The using block disposes the request after the wait.
		using (var www = UnityWebRequest.GetTexture(WebRequestUtil.GetScreenshotURL(userId)))
		{
			yield return www.Send();
			// Only a 200 response sets the texture, but the flag is set either way, so later Load
			// calls do not retry a failed screenshot.
			if (www.responseCode == 200)
			{
				screenshot.texture = DownloadHandlerTexture.GetContent(www);
			}
			isScreenshotLoaded = true;
		}
	}

	private IEnumerator LoadUserThumbnail()
	{
		// With no URL nothing is requested and the flag stays false, so each Load passes through
		// here again without effect.
		if (!string.IsNullOrEmpty(thumbnailURL))
		{
			using (var www = UnityWebRequest.GetTexture(thumbnailURL))
			{
				yield return www.Send();
				if (!www.isError)
				{
					thumbnail.texture = DownloadHandlerTexture.GetContent(www);
				}
				isUserThumbnailLoaded = true;
			}
		}
	}

	// ボタン
	public void OnClickVisitButton()
	{
		// Disabled first so a second tap cannot start another scene change.
		visitButton.interactable = false;

		// 訪問シーンに移動する
		gameManager.scene.ChangeScene(GameSceneName.Visit, new VisitScene.Parameter(userId));
	}

	public void OnClickScreenshotButton()
	{
		screenshotButton.interactable = false;

		// 自分用ストロールシーン（自分の画面を写真立て持ってる版）に移動する
		gameManager.scene.ChangeScene(GameSceneName.Mypage, new MypageScene.Parameter(MypageScene.TransOption.ToScreenshot));
	}
}
