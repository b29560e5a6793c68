/*
 * Fetches the garden photo list and then the like-count ranking during Enter, giving each list the
 * user id from the save data. Show reveals the photo list, and the two tab buttons swap which list
 * is visible.
 */
using System.Collections;
using UnityEngine;

// ストローリング（みんなの庭の写真）＆ランキング画面
public class StrollScene : IGameScene
{
	// ranking/list の種類: いいね数
	private const int LikeRanking = 3;

	// Inspector
	[SerializeField] private StrollListView strollList = null;
	[SerializeField] private StrollListView rankingList = null;

	public override IEnumerator Enter(IGameSceneParameter parameter)
	{
		// BGM
		gameManager.audio.PlayMainBGM();

		// 庭の写真の一覧
		var thumbnailRequest = gameManager.api.Post(new ThumbnailListRequestJSON());
		// Each request is awaited before its list is filled, so the ranking request is sent only
		// after the photo list has been set up.
		yield return thumbnailRequest.Send();
		strollList.Init(gameManager, thumbnailRequest.result, gameManager.saveData.userId);

		// いいね数のランキング
		var rankingRequest = gameManager.api.Post(new RankingListRequestJSON(LikeRanking));
		yield return rankingRequest.Send();
		rankingList.Init(gameManager, rankingRequest.result, gameManager.saveData.userId);
		// The ranking starts hidden, so only the photo list is visible after Show until the
		// ranking tab is clicked.
		rankingList.Hide();
	}

	public override IEnumerator Show()
	{
		strollList.Show();
		yield break;
	}

	// ボタン
	public void OnClickStrollTab()
	{
		rankingList.Hide();
		strollList.Show();
	}

	public void OnClickRankingTab()
	{
		strollList.Hide();
		rankingList.Show();
	}

	public void OnClickBackButton()
	{
		gameManager.scene.ChangeScene(GameSceneName.Mypage);
	}
}
