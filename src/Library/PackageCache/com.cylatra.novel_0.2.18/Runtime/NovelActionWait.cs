/*
 * Holds the action sequence for each entry's DelayTime. Every controller waits on the shared
 * isNext, which the first Wait to finish sets. SetIsNext(true) also sets it and stops the stored
 * timer. With several entries, the shortest delay releases all of them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NovelActionWait : MonoBehaviour, NovelActionInterface
{
	IEnumerator childCoroutine;
	bool isNext;

	public NovelActionWait GetInstance()
	{
		return this;
	}

	public void Init()
	{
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
		foreach (NovelData.WaitData value in data.Wait)
		{
			lineActions.Add(StartCoroutine(WaitController(value.DelayTime)));
		}

		foreach (Coroutine cor in lineActions)
		{
			yield return cor;
		}
	}

	public IEnumerator WaitController(float delayTime)
	{
		// Each entry replaces the stored child, so SetIsNext can stop only the most recently
		// started timer.
		childCoroutine = Wait(delayTime);
		StartCoroutine(childCoroutine);

		yield return new WaitUntil(() => isNext);
	}

	public IEnumerator Wait(float delayTime)
	{
		//指定時間待撮る
		yield return new WaitForSeconds(delayTime);

		// Setting the shared flag ends every WaitController of this instance at once.
		isNext = true;
	}
}
