using System.Collections;
using UnityEngine;

/// <summary>
/// エリアマップの外側にあるボタンのビュー
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class AreaMapButtonView:MonoBehaviour, IButtonView
{

	// UIに貼り付けてあるイベントボタン
	[SerializeField]
	EventButtonView eventButtonView;

	/// <summary>
	/// エリアマップの外側にあるボタンたち
	/// </summary>
	[SerializeField]
	Transform parent;

	/// <summary>
	/// メールボックス通知アイコンのオブジェクト
	/// </summary>
	[SerializeField]
	GameObject mailboxInfoIcon;

	#region prefabs

	[Header("Prefab")]

	/// <summary>
	/// フレンド一覧モーダルプレハブ
	/// </summary>
	[SerializeField]
	GameObject FriendListModalPrefab;

	/// <summary>
	/// ランキング一覧モーダルプレハブ
	/// </summary>
	[SerializeField]
	GameObject RankingModalPrefab;

	/// <summary>
	/// メールボックスモーダルプレハブ
	/// </summary>
	[SerializeField]
	GameObject mailboxModalPrefab;

	/// <summary>
	/// ムービーモーダルプレハブ
	/// </summary>
	[SerializeField]
	GameObject movieModalPrefab;
	#endregion

	/// ゲームマネージャクラス
	GameManager gameManager;

	/// <summary>
	/// イベントデータ
	/// </summary>
	EventDetailResponseJSON.Event[] eventData;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="unread_messages">未読メールの数</param>
	/// <param name="gameManager">ゲームマネージャクラス</param>
	public IEnumerator Init(GameManager gameManager, int unread_messages, EventDetailResponseJSON json, AreaMapScene areaMapScene)
	{
		this.gameManager = gameManager;

		// イベントが絡むものが何かがおかしかったがどうでもよくなって無理やり変数抜きだした
		this.eventData = json.response.event_list;

		this.ShowInfoIcon(unread_messages > 0);

		yield return this.eventButtonView.Init(this.parent, gameManager, json, areaMapScene);
	}

	/// <summary>
	/// メールボックス通知アイコンを表示するか非表示にするか
	/// </summary>
	/// <param name="isShowing">表示するならtrue</param>
	public void ShowInfoIcon(bool isShowing)
	{
		this.mailboxInfoIcon.SetActive(isShowing);
	}

	/// <summary>
	/// 友達一覧ボタンが押された
	/// </summary>
	public void OnClickFriendsButton()
	{
		StartCoroutine(OnClickFriendsButtonInternal());
	}

	/// <summary>
	/// 友達一覧ボタンが押された
	/// </summary>
	private IEnumerator OnClickFriendsButtonInternal()
	{
		var _modal = GameObject.Instantiate(this.FriendListModalPrefab).GetComponent<FriendListModal>();
		yield return _modal.Init(this.gameManager).Open(parent);
	}

	/// <summary>
	/// ランキング一覧ボタンが押された
	/// </summary>
	public void OnClickRankingButton()
	{
		StartCoroutine(OnClickRankingButtonInternal());
	}

	/// <summary>
	/// ランキング一覧ボタンが押された
	/// </summary>
	private IEnumerator OnClickRankingButtonInternal()
	{
		var _modal = GameObject.Instantiate(this.RankingModalPrefab).GetComponent<RankingModal>();
		yield return _modal.Init(this.gameManager).Open(parent, this.eventData);
	}

	/// <summary>
	/// メールボックスボタンが押された
	/// </summary>
	public void OnClickMailboxButton()
	{
		StartCoroutine(OnClickMailboxButtonInternal());
	}

	/// <summary>
	/// メールボックスボタンが押された
	/// </summary>
	private IEnumerator OnClickMailboxButtonInternal()
	{
		var _mailboxModal = GameObject.Instantiate(this.mailboxModalPrefab).GetComponent<MailBoxModalContainer>().Init(this.gameManager, true);

		yield return _mailboxModal.Open(parent);

		this.ShowInfoIcon(_mailboxModal.displayInfoIcon);
	}

	/// <summary>
	/// ムービーボタンが押された
	/// </summary>
	public void OnClickMovieButton()
	{
		StartCoroutine(OnClickMovieButtonInternal());
	}

	/// <summary>
	/// ムービーボタンが押された
	/// </summary>
	private IEnumerator OnClickMovieButtonInternal(){
		var _movieModal = GameObject.Instantiate(this.movieModalPrefab).GetComponent<MovieModal>();
		yield return _movieModal.Open(parent, gameManager, this);
	}
}

/// <summary>
/// エリアマップ外側にあるボタンのViewインターフェース
/// </summary>
public interface IButtonView
{
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="unread_messages">未読メール数</param>
	/// <param name="gameManager">ゲームマネージャ</param>
	IEnumerator Init(GameManager gameManager, int unread_messages, EventDetailResponseJSON json, AreaMapScene areaMapScene);

	/// <summary>
	/// メールボックス通知アイコンを表示するか非表示にするか
	/// </summary>
	/// <param name="isShowing">表示するならtrue</param>
	void ShowInfoIcon(bool isShowing);

	/// <summary>
	/// 友達一覧ボタンが押された
	/// </summary>
	void OnClickFriendsButton();

	/// <summary>
	/// ランキング一覧ボタンが押された
	/// </summary>
	void OnClickRankingButton();

	/// <summary>
	/// メールボックスボタンが押された
	/// </summary>
	void OnClickMailboxButton();

	/// <summary>
	/// ムービーボタンが押された
	/// </summary>
	void OnClickMovieButton();
}
