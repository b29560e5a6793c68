using System.Collections;
using UnityEngine;

/// <summary>
/// ほかのユーザーの庭を訪問するシーン.
/// </summary>
public class VisitScene : IGameScene {
	[SerializeField] private GardenView garden;

	private Parameter parameter;

	public class Parameter : IGameSceneParameter {
		public int userId;

		public Parameter(int userId) {
			this.userId = userId;
		}
	}

	public override IEnumerator Enter(IGameSceneParameter parameter) {
		this.parameter = (Parameter)parameter;
		this.garden.Init(this.gameManager, false);

		GameAPIRequest<GardenGetResponseJSON> gardenRequest = this.gameManager.api.Post(new GardenGetRequestJSON(this.parameter.userId));
		yield return gardenRequest.Send();
		yield return this.garden.Import(gardenRequest.result, false);
	}

	public void OnClickFollowButton() {
		StartCoroutine(this.gameManager.api.Post(new UserFollowRequestJSON(this.parameter.userId)).Send());
	}

	public void OnClickUnfollowButton() {
		StartCoroutine(this.gameManager.api.Post(new UserUnfollowRequestJSON(this.parameter.userId)).Send());
	}

	public void OnClickLikeButton() {
		StartCoroutine(this.gameManager.api.Post(new UserLikeRequestJSON(this.parameter.userId)).Send());
	}

	public void OnClickBackButton() {
		this.gameManager.scene.ChangeScene(GameSceneName.Mypage);
	}
}
