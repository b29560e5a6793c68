/*
 * Draws the gacha and plays its movie. GachaScene calls Init once, then Show(id, items) starts the
 * SpriteStudio animation and sound, posts the lottery request, applies the result to game data and
 * appends one GachaItem per decoration or character prize to the list the scene owns. After
 * loading, the skip button appears, and either the end of the animation or a skip tap hands
 * control to GachaScene.GotoResultPhase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GachaScene;

public class GachaMoviePhase : MonoBehaviour
{
	[SerializeField] AudioSource gachaSE;
	[SerializeField] Script_SpriteStudio_Root movieRoot;
	[SerializeField] GameObject skipButtonContainer;
	GachaScene parent;
	GameManager gameManager;
	
	public void Init(GachaScene parent, GameManager gameManager)
	{
		this.parent = parent;
		this.gameManager = gameManager;
	}

	public IEnumerator Show(int id, List<GachaItem> items)
	{
		gameObject.SetActive(true);
		// The skip button stays hidden until the lottery response and thumbnails are in, so a skip
		// cannot reach the result phase before the item list is filled.
		skipButtonContainer.SetActive(false);
		
		const int MESH_NUMBER = 0;
		const bool IS_INCLUDE_CHILDREN = false;
		const bool IS_IMMEDIATE = false;
		movieRoot.HideSetForce(MESH_NUMBER, IS_INCLUDE_CHILDREN, IS_IMMEDIATE);

		// アニメーションを再生
		const int ANIMATION_NO = -1;	// 指定しないので-1
		const int CELL_MAP_REFER_INDEX = 1; // デフォルト設定を利用するので1
		const int IS_LOOP = 0;	// 1以上ならアニメループ回数。0以下なら無限ループ
		const float START_FRAME = 0;
		Script_SpriteStudio_Root.PlayStyle PlayType = Script_SpriteStudio_Root.PlayStyle.NO_CHANGE;	// 通常再生ならNO_CHANGE
		const string CELL_MAP_RESOURCE_PATH = "";
		const int CELL_MAP_INDEX_OVERRIDE = int.MinValue; // 指定しない場合の値
		const string PART_NAME = "";
		const int ANIM_FIX_X_OVERRIDE_VALUE = int.MaxValue;
		movieRoot.AnimationPlay(
			ANIMATION_NO,
			CELL_MAP_REFER_INDEX,
			IS_LOOP,
			START_FRAME,
			PlayType,
			CELL_MAP_RESOURCE_PATH,
			CELL_MAP_INDEX_OVERRIDE,
			PART_NAME,
			ANIM_FIX_X_OVERRIDE_VALUE
		);
		// Sets the BGM volume to -80 for the movie; GachaTopPhase.Show sets it back to 0.
		gameManager.audio.SetBGMVolume(-80);
		gachaSE.Play();
		
		var request = gameManager.api.Post(new GachaLotteryRequestJSON(id));
		yield return request.Send();

		// The draw result is applied to gameManager.data before any thumbnail is loaded.
		gameManager.data.Apply(request.result);

		yield return GetAsset (request.result.response, items);

		skipButtonContainer.SetActive(true);
		yield return new WaitWhile(() => movieRoot.AnimationCheckPlay());

		parent.GotoResultPhase();
	}

	IEnumerator MoveResultPhaseAfterSeconds()
	{
		// The scene's GotoResultPhase stops the running Show coroutine through StopCoroutine on
		// showCoroutine.
		yield return new WaitForSeconds (0.25f);
		parent.GotoResultPhase();
	}
	
	public void Hide()
	{
		const int MESH_NUMBER = 0;
		const bool IS_INCLUDE_CHILDREN = true;
		const bool IS_IMMEDIATE = false;
		movieRoot.HideSetForce(MESH_NUMBER, IS_INCLUDE_CHILDREN, IS_IMMEDIATE);
		gameObject.SetActive(false);
	}

	public void OnClickSkipButton()
	{
		StartCoroutine(MoveResultPhaseAfterSeconds());
	}

	/// <summary>
	/// Loads thumbnails one prize at a time in response order. goods_type_id 4 becomes a
	/// DECORATION_ item and 10 a CHARACTER_ item, and any other type adds nothing. A new_flag of 1
	/// marks the item new, and rare_id is copied into rare; for example, goods_id 12 of type 10
	/// gives the name CHARACTER_12.
	/// </summary>
	IEnumerator GetAsset(GachaLotteryResponseJSON.Response response, List<GachaItem> items) {
		foreach(GachaLotteryResponseJSON.PrizeGoods res in response.prize_goods) {
			switch (res.goods_type_id) {
			case 4:
				var loader = gameManager.assetBundle.DecorationThumbnail (res.goods_id);
				yield return loader.Load ();
				var thumb = Sprite.Create(loader.asset, new Rect(0, 0, loader.asset.width, loader.asset.height), Vector2.zero);
				var item = new GachaItem (){
					name = "DECORATION_" + res.goods_id,
					rare = res.rare_id,
					isNew = res.new_flag==1,
					thumbnail = thumb
				};
				items.Add(item);
				continue;
			case 10:
				var loader_character = gameManager.assetBundle.CharacterThumbnail (res.goods_id);
				yield return loader_character.Load ();
				var thumbnail = Sprite.Create(loader_character.asset, new Rect(0, 0, loader_character.asset.width, loader_character.asset.height), Vector2.zero);
				var item_character = new GachaItem (){
					name = "CHARACTER_" + res.goods_id,
					rare = res.rare_id,
					isNew = res.new_flag==1,
					thumbnail = thumbnail
				};
				items.Add(item_character);
				continue;
			default:
				continue;
			}
		}
	}
}
