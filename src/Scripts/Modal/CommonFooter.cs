/*
 * Footer buttons each switch to one scene through the shared scene manager. Init must run before
 * any tap, since the handlers use gameManager. Init also shows or hides the free-gacha badge.
 */
using UnityEngine;

/// <summary>
/// マイページのフッター。ほかのシーンへのボタン
/// </summary>
public class CommonFooter : MonoBehaviour {
	[SerializeField] private GameObject freeGachaIcon;

	private GameManager gameManager;

	public void Init(GameManager gameManager, bool isFreeGacha) {
		this.gameManager = gameManager;
		this.freeGachaIcon.SetActive(isFreeGacha);
	}

	public void OnClickAreaMapButton() {
		gameManager.scene.ChangeScene(GameSceneName.AreaMap);
	}

	public void OnClickEditButton() {
		gameManager.scene.ChangeScene(GameSceneName.Edit);
	}

	public void OnClickGachaButton() {
		gameManager.scene.ChangeScene(GameSceneName.Gacha);
	}

	public void OnClickShopButton() {
		gameManager.scene.ChangeScene(GameSceneName.Shop);
	}
}
