/*
 * Shows another user's garden. Enter reads the target user id from the parameter, fetches the
 * garden and fills in the name, like count, like state and follow state before importing the
 * garden layout. The follow, like and next buttons post requests and update the UI when they
 * complete. Next asks the server for a user and reloads this scene with that user's id.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ほかのユーザーの庭を訪問するシーン.
/// </summary>
public class VisitScene : IGameScene {
	[SerializeField] private GardenView garden;
	[SerializeField] private Text nameText;
	[SerializeField] private Text likeCounter;
	[SerializeField] private GameObject followButtonObject;
	[SerializeField] private GameObject unfollowButtonObject;
	[SerializeField] private Button likeButton;

	private Parameter parameter;
	private int likeCount;

	public class Parameter : IGameSceneParameter {
		public int userId;

		public Parameter(int userId) {
			this.userId = userId;
		}
	}

	public override IEnumerator Enter(IGameSceneParameter parameter) {
		// The cast throws unless the parameter is a VisitScene.Parameter; a null parameter leaves
		// this.parameter null, and the next use throws.
		this.parameter = (Parameter)parameter;
		this.garden.Init(this.gameManager, false);

		// BGM再生.
		this.gameManager.audio.PlayMainBGM();

		// 訪問先の庭と名前、いいね数、フォロー状態.
		GameAPIRequest<GardenGetResponseJSON> gardenRequest = this.gameManager.api.Post(new GardenGetRequestJSON(this.parameter.userId));
		yield return gardenRequest.Send();
		GardenGetResponseJSON.Response response = gardenRequest.result.response;
		this.nameText.text = response.name;
		this.likeCount = response.number;
		this.likeCounter.text = this.likeCount.ToString();
		// is_like 0 means not yet liked, so only then can the button be pressed.
		this.likeButton.interactable = response.is_like == 0;
		// Any positive is_follow counts as already following.
		this.SetFollowing(response.is_follow > 0);
		yield return this.garden.Import(gardenRequest.result, false);
	}

	public override void Loop() {
		this.garden.Loop();
	}

	public override IEnumerator Exit() {
		// Exit runs before the next scene loads, including when Next reloads Visit, so the garden
		// is released each time.
		this.garden.Dispose();
		yield return null;
	}

	private void SetFollowing(bool following) {
		this.followButtonObject.SetActive(!following);
		this.unfollowButtonObject.SetActive(following);
	}

	public void OnClickFollowButton() {
		this.StartCoroutine(this.FollowInternal(true));
	}

	public void OnClickUnfollowButton() {
		this.StartCoroutine(this.FollowInternal(false));
	}

	private IEnumerator FollowInternal(bool follow) {
		if (follow) {
			yield return this.gameManager.api.Post(new UserFollowRequestJSON(this.parameter.userId)).Send();
		}
		else {
			yield return this.gameManager.api.Post(new UserUnfollowRequestJSON(this.parameter.userId)).Send();
		}
		// The buttons switch once the request finishes; the response isn't read.
		this.SetFollowing(follow);
	}

	public void OnClickLikeButton() {
		this.StartCoroutine(this.LikeInternal());
	}

	private IEnumerator LikeInternal() {
		// Disabled before the request so a second tap can't send another like.
		this.likeButton.interactable = false;
		yield return this.gameManager.api.Post(new UserLikeRequestJSON(this.parameter.userId)).Send();
		// The shown count is raised locally instead of being read back from the server.
		this.likeCount++;
		this.likeCounter.text = this.likeCount.ToString();
	}

	// つぎの庭へ: 訪問先はサーバーが選ぶ.
	public void OnClickNextButton() {
		this.StartCoroutine(this.NextInternal());
	}

	private IEnumerator NextInternal() {
		GameAPIRequest<GardenVisitResponseJSON> request = this.gameManager.api.Post(new GardenVisitRequestJSON());
		yield return request.Send();
		// Changing to Visit again runs Exit and then Enter with the new id, so the whole garden is
		// fetched anew.
		this.gameManager.scene.ChangeScene(GameSceneName.Visit, new Parameter(request.result.response.user_id));
	}

	public void OnClickBackButton() {
		this.gameManager.scene.ChangeScene(GameSceneName.Mypage);
	}
}
