/*
 * Pops an item picture in or out together with the popupEffect animation. GetAsset caches item
 * textures by name. PlayAction selects the "up" or "out" animation, sets the sprite and position,
 * then runs the same controller and child pattern used by the other actions. While the animation
 * plays, the item copies its scale from animatioObjects[IndexAnimation], and its alpha eases
 * toward the animation index. The code therefore treats index 0 as the hidden state and index 1 as
 * fully shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NovelActionPopUp : MonoBehaviour, NovelActionInterface
{
	[SerializeField]
	Script_SpriteStudio_Root popupEffect;
	[SerializeField]
	Image item;
	[SerializeField]
	Transform[] animatioObjects;
	IEnumerator childCoroutine;
	GameAssetBundleManager assetBundleManager;
	Dictionary<string, Texture2D> itemAsset = new Dictionary<string, Texture2D>();
	Vector3 initPosition;
	bool isNext;

	public NovelActionPopUp GetInstance(GameAssetBundleManager assetBundleManager)
	{
		this.assetBundleManager = assetBundleManager;
		initPosition = popupEffect.transform.localPosition;

		return this;
	}

	public void Init()
	{
		// "out" is selected before Stop, so the reset end frame and the item scale follow that
		// animation's index.
		popupEffect.IndexAnimation = popupEffect.IndexGetAnimation("out");
		Stop();
		popupEffect.FlagHideForce = false;
		itemAsset.Clear();
	}

	public void Stop()
	{
		popupEffect.AnimationPlay();
		popupEffect.AnimationStop();
		popupEffect.FrameNoNow = popupEffect.FrameNoEnd;
		// Index 0 collapses the item to scale 0, and any other index leaves it at 1.2.
		item.transform.localScale = (popupEffect.IndexAnimation == 0) ? Vector3.zero : new Vector3(1.2f, 1.2f, 1.2f);
	}

	public void SetIsNext(bool isNext)
	{
		this.isNext = isNext;

		if (childCoroutine != null && this.isNext)
		{
			StopCoroutine(childCoroutine);
			childCoroutine = null;
		}
	}

	public IEnumerator GetAsset(NovelData data)
	{
		foreach (NovelData.PopUpData value in data.PopUp)
		{
			// Items already cached are skipped, so a repeated name loads once and Add cannot
			// throw.
			if (itemAsset.ContainsKey(value.ItemName)) continue;
			GameAssetBundleLoader<Texture2D> loader = assetBundleManager.PopupItemData(value.ItemName);
			yield return loader.Load();
			itemAsset.Add(value.ItemName, loader.asset);
		}
	}

	public IEnumerator PlayAction(NovelData data)
	{
		List<Coroutine> lineActions = new List<Coroutine>();
		foreach (NovelData.PopUpData value in data.PopUp)
		{
			popupEffect.IndexAnimation = popupEffect.IndexGetAnimation(value.IsEnable ? "up" : "out");
			SetItem(value.ItemName);
			popupEffect.transform.localPosition = initPosition + value.OffsetPosition;
			// Every entry drives the same effect and item, and each later entry overwrites the
			// animation, sprite and position.
			lineActions.Add(StartCoroutine(PopupEffectController(value.StartDelay)));
		}

		foreach (Coroutine cor in lineActions)
		{
			yield return cor;
		}
	}

	public IEnumerator PopupEffectController(float startDelay)
	{
		childCoroutine = PopupEffect(startDelay);
		StartCoroutine(childCoroutine);

		yield return new WaitUntil(() => isNext);

		Stop();
	}

	public IEnumerator PopupEffect(float startDelay)
	{
		//指定時間待撮る
		yield return new WaitForSeconds(startDelay);

		popupEffect.AnimationPlay();

		while (popupEffect.AnimationCheckPlay())
		{
			// animatioObjects must have an entry for every animation index that can be selected.
			item.transform.localScale = animatioObjects[popupEffect.IndexAnimation].localScale;
			Color color = item.color;
			// Each frame moves 20% of the remaining gap, so from 0 toward 1 it goes 0.2, 0.36,
			// 0.488 and so on. The speed therefore depends on frame rate.
			color.a = Mathf.Lerp(color.a, popupEffect.IndexAnimation, 0.2f);
			item.color = color;
			yield return null;
		}

		isNext = true;
	}

	public void SetItem(string name)
	{
		// Throws if the name was not loaded by GetAsset. Width and height give a full-texture
		// sprite with a bottom-left pivot, and the rect is sized to match.
		item.sprite = Sprite.Create(itemAsset[name], new Rect(0, 0, itemAsset[name].width, itemAsset[name].height), Vector2.zero);
		item.rectTransform.sizeDelta = new Vector2(itemAsset[name].width, itemAsset[name].height);
	}
}
