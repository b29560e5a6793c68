/*
 * Swaps a character Image's sprite, size, position and visibility partway through a change-effect
 * animation. GetInstance must run first, because it records the effect's and the character's base
 * positions that later offsets are added to. PlayAction applies one entry's settings, then
 * ChangeEffectController runs ChangeEffect as a child coroutine and waits on isNext. That flag is
 * set when the animation ends or by SetIsNext(true), which also stops the child. If the child was
 * stopped before it swapped, the controller still calls Change, so the swap always happens. isNext
 * is only cleared through SetIsNext(false), so it must be false before PlayAction or the wait ends
 * at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NovelActionChange : MonoBehaviour
{
	[SerializeField]
	Script_SpriteStudio_Root changeEffect;	//チェンジエフェクト
	Image character;
	IEnumerator childCoroutine;
	Sprite changeSprite;
	Vector3 initPosition;
	Vector3 characterInitPosition;
	Vector3 characterOffsetPosition;
	bool isNext;
	bool isChange;
	bool isEnable;

	public NovelActionChange GetInstance(Image character)
	{
		this.character = character;
		// Base positions are stored once so per-entry offsets are added to them instead of piling
		// up on each play.
		initPosition = changeEffect.transform.localPosition;
		characterInitPosition = this.character.rectTransform.anchoredPosition;
		characterOffsetPosition = Vector3.zero;

		return this;
	}

	public void Init()
	{
		Stop();
		changeEffect.FlagHideForce = false;
	}

	public void Stop()
	{
		changeEffect.AnimationStop();
		changeEffect.FrameNoNow = changeEffect.FrameNoEnd;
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

	public IEnumerator PlayAction(NovelData.ChangeData value, Sprite changeSprite)
	{
		// Cleared so the controller can tell whether the child coroutine reached Change before it
		// was stopped.
		isChange = false;
		this.changeSprite = changeSprite;
		changeEffect.gameObject.SetActive(true);

		isEnable = value.IsEnable;
		characterOffsetPosition = value.CharacterOffsetPosition;
		changeEffect.transform.localPosition = initPosition + value.OffsetPosition;

		yield return StartCoroutine(ChangeEffectController(value.StartDelay));
	}

	public IEnumerator ChangeEffectController(float startDelay)
	{
		childCoroutine = ChangeEffect(startDelay);
		StartCoroutine(childCoroutine);

		yield return new WaitUntil(() => isNext);

		if (!isChange)
		{
			Change();
		}

		Stop();
	}

	public IEnumerator ChangeEffect(float startDelay)
	{
		//指定時間待撮る
		yield return new WaitForSeconds(startDelay);

		changeEffect.AnimationPlay();

		// The swap happens half a second into the animation, so with startDelay 1 the sprite
		// changes at about 1.5 s.
		yield return new WaitForSeconds(0.5f);

		Change();

		yield return new WaitWhile(() => changeEffect.AnimationCheckPlay());

		isNext = true;
	}

	public void Change()
	{
		// The rect is resized to the sprite's pixel size, so the Image matches the texture.
		character.rectTransform.sizeDelta = new Vector2(changeSprite.rect.width, changeSprite.rect.height);
		character.sprite = changeSprite;
		// The position is built from the stored base, not the current one, so the result does not
		// drift: base (100,0) with offset (0,20) gives (100,20) on every play.
		character.rectTransform.anchoredPosition = characterInitPosition + characterOffsetPosition;
		// A false IsEnable hides the character after its sprite has been replaced.
		character.gameObject.SetActive(isEnable);
		isChange = true;
	}
}
