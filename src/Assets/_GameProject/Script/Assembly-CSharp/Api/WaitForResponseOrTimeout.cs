/*
 * Lets a coroutine wait on a UnityWebRequest until it finishes or 30 seconds pass. The constructor
 * records the start time and sends the request, and keepWaiting tests both conditions.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 通信のタイムアウトを考慮
/// </summary>
public class WaitForResponseOrTimeout : CustomYieldInstruction
{
    /**
	 * タイムアウト時間(秒)
	 */
    const float TimeoutDuration = 30f;

    UnityWebRequest webRequest;
    float startTime;

    /**
	 * コンストラクタ
	 */
    public WaitForResponseOrTimeout(UnityWebRequest webRequest)
    {
        //リクエストを行って
        //リクエスト処理の開始時間を起動
        this.webRequest = webRequest;
        this.startTime = UnityEngine.Time.time;
        webRequest.Send();
    }

    /**
	 * コルーチン継続判定
	 */
    public override bool keepWaiting
    {
        get
        {
            // Time.time is scaled game time, so a time scale of 0 also stops the timeout clock.
            return !webRequest.isDone && UnityEngine.Time.time - startTime < TimeoutDuration;
        }
    }
}
