/*
 * Keeps the notification on/off flag in PlayerPrefs, defaulting to on. Would-be notifications are
 * recorded as strings in scheduled and are not handed to the device. A heart schedule first
 * removes any earlier heart entries, while garden gifts accumulate. When the flag is off, nothing
 * is added, though cancelling still works.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * ローカル通知マネージャー
 * 端末の通知サービスを持たない: 予約は記録するだけ
 */
public class GameNotificationManager : MonoBehaviour
{
	public string token { get; private set; }
	// 通知のオン・オフ。端末に保存する
	public bool isOn
	{
		get { return PlayerPrefs.GetInt("Notification", 1) != 0; }
		set { PlayerPrefs.SetInt("Notification", value ? 1 : 0); }
	}
	public readonly List<string> scheduled = new List<string>();

	public void Init(bool isOn)
	{
		this.isOn = isOn;
		// The token is empty after Init; TitleScene sends this value with its create and auth
		// requests.
		token = string.Empty;
	}

	public void ScheduleHeartRecovery(int heart, string title, string body, string sound)
	{
		CancelHeartRecovery();
		if (isOn)
		{
			scheduled.Add("HeartRecovery:" + heart + ":" + title + ":" + body);
		}
	}

	public void CancelHeartRecovery()
	{
		scheduled.RemoveAll(item => item.StartsWith("HeartRecovery:"));
	}

	public void ScheduleGardenGift(TimeSpan span, string title, string body)
	{
		if (isOn)
		{
			scheduled.Add("GardenGift:" + span + ":" + title + ":" + body);
		}
	}
}
