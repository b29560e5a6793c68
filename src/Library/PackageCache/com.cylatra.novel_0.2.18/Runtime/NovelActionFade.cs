/*
 * Animates the alpha of one full-screen Image for each fade entry. IsAll entries fade out and back
 * in, and other entries fade only one way. Each controller starts a child coroutine and records
 * it, and the child's nested fades, in childrenCoroutine, so that SetIsNext(true) can stop them
 * all. The controller then snaps the alpha to the sequence's end value. isNext is one shared flag,
 * so the first child to finish releases every waiting controller in this instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NovelActionFade : MonoBehaviour, NovelActionInterface
{
	[SerializeField]
	Image fade;
	bool isNext;
	List<IEnumerator> childrenCoroutine = new List<IEnumerator>();

	//このクラスにエディターで割り当てたもの以外に必要なものをはアセット名で設定
	public NovelActionFade GetInstance()
	{
		return this;
	}

	//次表示の為に初期化
	public void Init()
	{
		fade.gameObject.SetActive(false);
	}

	public void SetIsNext(bool isNext)
	{
		this.isNext = isNext;

		if (childrenCoroutine.Count != 0 && this.isNext)
		{
			foreach (IEnumerator children in childrenCoroutine)
			{
				StopCoroutine(children);
			}
			childrenCoroutine.Clear();
		}
	}

	//このクラスのアクションを操作していく
	public IEnumerator PlayAction(NovelData data)
	{
		List<Coroutine> lineActions = new List<Coroutine>();

		foreach (NovelData.FadeData value in data.Fade)
		{
			//フェードアウトインの処理の準備
			if (value.IsAll)
			{
				fade.gameObject.SetActive(value.IsEnable);
				// A disabled IsAll entry only hides the image and starts nothing.
				if (!value.IsEnable) continue;
				fade.color = value.Color;
				lineActions.Add(StartCoroutine(FadeController(value.StartDelay, value.StopTime, value.FadeTime)));
				continue;
			}

			//フェードアウトかインをするか決める
			fade.gameObject.SetActive(true);
			fade.color = value.Color;
			lineActions.Add(StartCoroutine(FadeActionController(value.StartDelay, value.FadeTime, value.IsEnable)));
		}

		foreach (Coroutine cor in lineActions)
		{
			yield return cor;
		}
	}

	//フェードアウトからフェードインを表示
	public IEnumerator FadeController(float startDelay, float stopTime, float fadeTime)
	{
		IEnumerator childCoroutine = Fade(startDelay, stopTime, fadeTime);
		childrenCoroutine.Add(childCoroutine);
		StartCoroutine(childCoroutine);

		yield return new WaitUntil(() => isNext);

		// Out-then-in always ends fully transparent.
		ChangeColor(0f);
	}

	//フェードアウト、インだけを表示
	public IEnumerator FadeActionController(float startDelay, float fadeTime, bool isOut)
	{
		IEnumerator childCoroutine = Fade(startDelay, fadeTime, isOut);
		childrenCoroutine.Add(childCoroutine);
		StartCoroutine(childCoroutine);

		yield return new WaitUntil(() => isNext);

		// Fade-out ends opaque (alpha 1) and fade-in ends transparent (alpha 0).
		ChangeColor(isOut ? 1 : 0);
	}

	//フェードアウトからフェードインを実行する
	public IEnumerator Fade(float startDelay, float stopTime, float fadeTime)
	{
		//フェードアウトからフェードインを処理させる
		IEnumerator fadeoutCoroutine = FadeAction(startDelay, fadeTime, true);
		// The fade-in starts only after the fade-out has finished, so stopTime is the hold at full
		// black. With startDelay 0.5, fadeTime 1 and stopTime 2, the screen is opaque at 1.5 s,
		// begins clearing at 3.5 s and is clear at 4.5 s.
		IEnumerator fadeinCoroutine = FadeAction(stopTime, fadeTime, false);
		// The nested fades are registered so that SetIsNext can stop them too, not just their
		// parent.
		childrenCoroutine.Add(fadeoutCoroutine);
		childrenCoroutine.Add(fadeinCoroutine);
		yield return StartCoroutine(fadeoutCoroutine);
		yield return StartCoroutine(fadeinCoroutine);
		isNext = true;
	}

	//フェードアウトかフェードインを単品で実行させる
	public IEnumerator Fade(float startDelay, float fadeTime, bool isOut)
	{
		IEnumerator fadeCoroutine = FadeAction(startDelay, fadeTime, isOut);
		childrenCoroutine.Add(fadeCoroutine);
		yield return StartCoroutine(fadeCoroutine);
		isNext = true;
	}

	//フェードアウト、インを実行する
	public IEnumerator FadeAction(float startDelay, float fadeTime, bool isOut)
	{
		//指定時間待撮る
		yield return new WaitForSeconds(startDelay);

		// Timing follows Time.time, so a time scale of zero freezes the fade.
		float endTime = Time.time + fadeTime;
		while (true)
		{
			float diff = endTime - Time.time;
			// When fadeTime is 0 the difference is already 0 in this frame, so the loop sets the
			// end alpha without dividing by zero.
			if (diff <= 0)
			{
				ChangeColor(isOut ? 1 : 0);
				break;
			}
			// With fadeTime 2 and 0.5 s left, alpha = 1 - 0.25 = 0.75. Fade-in uses 1 - alpha,
			// which gives 0.25.
			float alpha = 1 - diff / fadeTime;
			ChangeColor(isOut ? alpha : 1 - alpha);
			yield return null;
		}
	}

	//透過を変更
	public void ChangeColor(float alpha)
	{
		// Only alpha changes, so the RGB set from the entry's Color is kept.
		Color color = fade.color;
		color.a = alpha;
		fade.color = color;
	}
}
