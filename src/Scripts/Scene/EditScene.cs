/*
 * Garden editing scene. Enter loads the player's garden and decoration inventory from the API,
 * then tracks edits and in-progress selections through garden events. The Mypage, Shop and Gacha
 * buttons all go through OnClickButtonInternal, which asks for confirmation and saves the exported
 * garden before changing scene when something is selected or changed. Exit disposes the garden and
 * inventory views.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 庭編集シーン.
/// </summary>
public class EditScene : IGameScene {
	[SerializeField] private GardenView garden;
	[SerializeField] private InventoryView inventory;

	[SerializeField] private GameObject tutorialManager;

	[Header("Prefab")]
	[SerializeField] private Canvas canvas;

	/// <summary>
	/// Set by any garden change and never cleared within this scene.
	/// </summary>
	private bool dirty;
	/// <summary>
	/// True between a garden select event and the next deselect event.
	/// </summary>
	private bool isSelecting;

	public override IEnumerator Enter(IGameSceneParameter parameter) {
		// 状態を初期化.
		this.garden.Init(this.gameManager, true);
		this.inventory.Init(this, this.gameManager, this.garden, this.canvas);
		this.dirty = false;
		this.isSelecting = false;

		// BGM再生.
		this.gameManager.audio.PlayMainBGM();

		// 素材および装飾APIを叩く.
		GameAPIRequest<GardenGetResponseJSON> gardenRequest = this.gameManager.api.Post(new GardenGetRequestJSON(gameManager.saveData.userId));
		// The garden of the user id in save data is fetched and imported before the inventory
		// request starts.
		yield return gardenRequest.Send();
		yield return this.garden.Import(gardenRequest.result, false);
		GameAPIRequest<UserGoodsListResponseJSON> inventoryRequest = this.gameManager.api.Post(new UserGoodsListRequestJSON(UserGoodsListRequestJSON.Decoration));
		yield return inventoryRequest.Send();
		this.inventory.Import(inventoryRequest.result);

		// Listeners are attached only after both imports finish, so nothing that happens during
		// loading reaches SetDirty, SetSelect or SetDeselect.
		this.garden.onChanged.AddListener(this.SetDirty);
		this.garden.onSelect.AddListener(this.SetSelect);
		this.garden.onDeselect.AddListener(this.SetDeselect);
	}

	public override IEnumerator Show() {
		// The tutorial opens only while TutorialEdit in save data is 0, and Show waits until it
		// finishes.
		if (this.gameManager.saveData.TutorialEdit == 0) {
			yield return Instantiate(this.tutorialManager).GetComponent<TutorialManager>().Init(2, this.gameManager);
		}
	}

	private void SetDirty(IGardenDecoration decoration) {
		this.dirty = true;
	}

	private void SetSelect(IGardenDecoration decoration) {
		this.isSelecting = true;
	}

	private void SetDeselect(IGardenDecoration decoration) {
		this.isSelecting = false;
	}

	public override void Loop() {
		this.garden.Loop();
	}

	public override IEnumerator Exit() {
		this.garden.Dispose();
		this.inventory.Dispose();

		yield return null;
	}

	public void OnClickMypageButton() {
		this.StartCoroutine(this.OnClickButtonInternal(GameSceneName.Mypage));
	}

	public void OnClickShopButton() {
		this.StartCoroutine(this.OnClickButtonInternal(GameSceneName.Shop));
	}

	public void OnClickGachaButton() {
		this.StartCoroutine(this.OnClickButtonInternal(GameSceneName.Gacha));
	}

	/// <summary>
	/// ボタンを押したときの処理.
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	private IEnumerator OnClickButtonInternal(GameSceneName name) {
		// An unplaced selection takes priority over unsaved changes. In both cases pressing Cancel
		// keeps the player in this scene and saves nothing.
		if (this.isSelecting) {
			ConfirmModalContainer container = this.gameManager.modal.CreateConfirm();
			yield return container.OpenWithRawText(
				this.canvas.transform,
				"配置が決まっていないデコがあります。\n配置が決まっていないデコは保存されません。"
			);
			if (container.isOK) {
				LoadingModal loading = this.gameManager.modal.CreateLoading();
				loading.Open(this.canvas.transform);
				GameAPIRequest<GardenSaveResponseJSON> request = this.gameManager.api.Post(this.garden.Export());
				yield return request.Send();
				loading.Close();
				// A short pause in scaled time after the loading overlay closes and before the
				// scene changes.
				yield return new WaitForSeconds(0.25f);
				this.gameManager.scene.ChangeScene(name);
			}
		}
		else if (this.dirty) {
			ConfirmModalContainer container = this.gameManager.modal.CreateConfirm();
			yield return container.OpenWithRawText(
				this.canvas.transform,
				"変更を保存しますか？"
			);
			if (container.isOK) {
				LoadingModal loading = this.gameManager.modal.CreateLoading();
				loading.Open(this.canvas.transform);
				GameAPIRequest<GardenSaveResponseJSON> request = this.gameManager.api.Post(this.garden.Export());
				yield return request.Send();
				loading.Close();
				yield return new WaitForSeconds(0.25f);
				this.gameManager.scene.ChangeScene(name);
			}
		}
		else {
			// With nothing to save, the overlay opens invisible, so it shows no spinner or text
			// during the 0.25 second wait. It is closed after ChangeScene is called.
			LoadingModal loading = this.gameManager.modal.CreateLoading();
			loading.Open(this.canvas.transform, true);
			yield return new WaitForSeconds(0.25f);
			this.gameManager.scene.ChangeScene(name);
			loading.Close();
		}
	}
}
