/*
 * Interface for a rewarded video ad shown through a coroutine, plus the ad SDK enum.
 */
using System.Collections;

/*
 * 動画リワード広告
 */
public interface IRewardedVideoOperation
{
	bool canPlay { get; }
	bool success { get; }
	bool isEnd { get; }
	void Init();
	IEnumerator ShowRewardedVideo();
}

/*
 * 広告SDK (サーバーの広告ID)
 */
public enum AdSDK
{
	Adfurikun,
	AdMob,
}
