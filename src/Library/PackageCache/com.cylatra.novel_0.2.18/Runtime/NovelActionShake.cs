/*
 * Shakes every layer object through count short strokes, then returns them to the origin. Each
 * stroke lasts SHAKE_SPEED seconds and lerps all layers from layers[0]'s current position toward a
 * target SHAKE_WIDTH units away, with the sign flipping on each stroke. ShakeController waits on
 * isNext, which is set when the strokes end or by SetIsNext(true), which also stops them. Then
 * Init zeroes the positions.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NovelActionShake : MonoBehaviour, NovelActionInterface
{
	/// <summary>
	/// Each stroke moves toward a target 20 units away and lasts 0.05 s, so a count of 6 shakes for
	/// about 0.3 s.
	/// </summary>
	const float SHAKE_WIDTH = 20f;
	const float SHAKE_SPEED = 0.05f;
	[SerializeField]
	GameObject[] layers;
	IEnumerator childCoroutine;
	bool isNext;

	//このクラスにエディターで割り当てたもの以外に必要なものをはアセット名で設定
	public NovelActionShake GetInstance()
	{
		return this;
	}

	//次表示の為に初期化
	public void Init()
	{
		foreach (GameObject go in layers)
		{
			go.transform.localPosition = Vector3.zero;
		}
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

	//このクラスのアクションを操作していく
	public IEnumerator PlayAction(NovelData data)
	{
		List<Coroutine> lineActions = new List<Coroutine>();

		foreach (NovelData.ShakeData value in data.Shake)
		{
			lineActions.Add(StartCoroutine(ShakeController(value.StartDelay, value.ShakeType, value.ShakeCount)));
		}

		foreach (Coroutine cor in lineActions)
		{
			yield return cor;
		}
	}

	//画面を揺らす
	public IEnumerator ShakeController(float startDelay, int type, int count)
	{
		childCoroutine = ShakeAction(startDelay, type, count);
		StartCoroutine(childCoroutine);

		yield return new WaitUntil(() => isNext);

		// Whether the shake finished or was skipped, Init puts every layer back at local position
		// zero.
		Init();
	}

	//揺れ処理
	public IEnumerator ShakeAction(float startDelay, int type, int count)
	{
		//指定時間待撮る
		yield return new WaitForSeconds(startDelay);

		//指定した回数だけ揺らす
		for (int i = 0; i < count; i++)
		{
			float endTime = Time.time + SHAKE_SPEED;
			// Each stroke starts where the previous one stopped, read from the first layer. All
			// layers share that same position.
			Vector3 startPosition = layers[0].transform.localPosition;
			while (true)
			{
				float diff = endTime - Time.time;
				if (diff <= 0)
				{
					// The loop breaks before progress reaches 1, so a stroke can stop short of its
					// target.
					break;
				}
				Shake(startPosition, type, i, 1f - diff / SHAKE_SPEED);
				yield return null;
			}
		}

		isNext = true;
	}

	//GAMEOBJECTを揺らす
	public void Shake(Vector3 startPosition, int type, int count, float progress)
	{
		switch (type)
		{
			case 0:
				//横方向か縦方向
				Vector3 Direction = new Vector3(Random.Range(0f, 1f), Random.Range(-1f, 1f), 0f);
				// Even strokes use + and odd strokes use -, so a count of 3 gives +, -, +. The
				// length is always 20 units before the sign.
				Direction = Direction.normalized * SHAKE_WIDTH * ((count % 2 == 0) ? 1 : -1);
				ShakeMove(startPosition, Direction, progress);
				break;
			case 1:
				//縦方向
				ShakeMove(startPosition, new Vector3(0f, SHAKE_WIDTH, 0f) * ((count % 2 == 0) ? 1 : -1), progress);
				break;
			case 2:
				//横方向
				ShakeMove(startPosition, new Vector3(SHAKE_WIDTH, 0f, 0f) * ((count % 2 == 0) ? 1 : -1), progress);
				break;
		}
	}

	public void ShakeMove(Vector3 startPosition, Vector3 movingPosition, float progress)
	{
		foreach (GameObject go in layers)
		{
			// The target is an absolute local position, not an offset from the start. With type 2,
			// even strokes head toward (20,0,0).
			go.transform.localPosition = Vector3.Lerp(startPosition, movingPosition, progress);
		}
	}
}
