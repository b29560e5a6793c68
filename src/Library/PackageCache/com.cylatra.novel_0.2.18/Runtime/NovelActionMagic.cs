/*
 * Plays the magicEffect animation at a per-entry offset from its base position. Each controller
 * starts MagicEffect as a child coroutine and waits on isNext, which is set when the animation
 * stops playing or by SetIsNext(true). Then it stops the effect at its last frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NovelActionMagic : MonoBehaviour, NovelActionInterface
{
	[SerializeField]
	Script_SpriteStudio_Root magicEffect;
	IEnumerator childCoroutine;
	Vector3 initPosition;
	bool isNext;

	public NovelActionMagic GetInstance()
	{
		// Base position is kept so entry offsets are added to it rather than to the last offset.
		initPosition = magicEffect.transform.localPosition;

		return this;
	}

	public void Init()
	{
		Stop();
		magicEffect.FlagHideForce = false;
	}

	public void Stop()
	{
		magicEffect.AnimationStop();
		magicEffect.FrameNoNow = magicEffect.FrameNoEnd;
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

	public IEnumerator PlayAction(NovelData data)
	{
		List<Coroutine> lineActions = new List<Coroutine>();
		foreach (NovelData.MagicData value in data.Magic)
		{
			// A disabled entry hides the effect and skips starting any coroutine.
			magicEffect.gameObject.SetActive(value.IsEnable);
			if (!value.IsEnable) continue;
			magicEffect.transform.localPosition = initPosition + value.OffsetPosition;
			// All entries share one effect and one childCoroutine field. A later entry moves the
			// effect and replaces the stored child.
			lineActions.Add(StartCoroutine(MagicEffectController(value.StartDelay)));
		}
		foreach (Coroutine cor in lineActions)
		{
			yield return cor;
		}
	}

	public IEnumerator MagicEffectController(float startDelay)
	{
		childCoroutine = MagicEffect(startDelay);
		StartCoroutine(childCoroutine);

		yield return new WaitUntil(() => isNext);

		// Stop jumps the animation to its end frame, so skipping leaves it in its finished pose.
		Stop();
	}

	public IEnumerator MagicEffect(float startDelay)
	{
		//指定時間待撮る
		yield return new WaitForSeconds(startDelay);

		magicEffect.AnimationPlay();

		// Polls every frame until the animation reports it is no longer playing.
		yield return new WaitWhile(() => magicEffect.AnimationCheckPlay());

		isNext = true;
	}
}
