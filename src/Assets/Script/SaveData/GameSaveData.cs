/*
 * Each property reads or writes PlayerPrefs directly under a key spelled like its name, so nothing
 * is cached in the object and every instance sees the same stored values. The constructor only
 * makes sure a device id exists. Booleans are kept as the ints 1 and 0, dates as plain strings,
 * and the receipt list as JSON text.
 */
using System;
using UnityEngine;

/*
 * 端末に保存するデータ (PlayerPrefs)
 */
public class GameSaveData
{
	public GameSaveData()
	{
		// The id is made only while the stored one is empty, so later instances keep the first
		// one; the "N" format gives 32 hex digits with no hyphens.
		if (string.IsNullOrEmpty(deviceId))
		{
			PlayerPrefs.SetString("deviceId", Guid.NewGuid().ToString("N"));
		}
	}

	/// <summary>
	/// Read-only here: only the constructor writes this key.
	/// </summary>
	public string deviceId { get { return PlayerPrefs.GetString("deviceId"); } }
	/// <summary>
	/// Reads 0 while no user id has been saved.
	/// </summary>
	public int userId { get { return PlayerPrefs.GetInt("userId"); } set { PlayerPrefs.SetInt("userId", value); } }

	/// <summary>
	/// These three read true until a value is saved.
	/// </summary>
	public bool Notification { get { return GetBool("Notification", true); } set { SetBool("Notification", value); } }
	public bool BGM { get { return GetBool("BGM", true); } set { SetBool("BGM", value); } }
	public bool SE { get { return GetBool("SE", true); } set { SetBool("SE", value); } }

	public SystemLanguage language
	{
		// Falls back to the device's language while unset, and is stored as the enum's integer
		// value.
		get { return (SystemLanguage)PlayerPrefs.GetInt("language", (int)Application.systemLanguage); }
		set { PlayerPrefs.SetInt("language", (int)value); }
	}

	/// <summary>
	/// Each tutorial counter reads 0 while unset.
	/// </summary>
	public int TutorialEdit { get { return PlayerPrefs.GetInt("TutorialEdit"); } set { PlayerPrefs.SetInt("TutorialEdit", value); } }
	public int TutorialPuzzle { get { return PlayerPrefs.GetInt("TutorialPuzzle"); } set { PlayerPrefs.SetInt("TutorialPuzzle", value); } }
	public int TutorialMypageFirst { get { return PlayerPrefs.GetInt("TutorialMypageFirst"); } set { PlayerPrefs.SetInt("TutorialMypageFirst", value); } }
	public int TutorialMypageSecond { get { return PlayerPrefs.GetInt("TutorialMypageSecond"); } set { PlayerPrefs.SetInt("TutorialMypageSecond", value); } }
	/// <summary>
	/// An unset key reads as the BooleanState whose value is 0.
	/// </summary>
	public GameTutorial.BooleanState TutorialDradavan { get { return (GameTutorial.BooleanState)PlayerPrefs.GetInt("TutorialDradavan"); } set { PlayerPrefs.SetInt("TutorialDradavan", (int)value); } }

	public int GardenCharacterId { get { return PlayerPrefs.GetInt("GardenCharacterId"); } set { PlayerPrefs.SetInt("GardenCharacterId", value); } }
	public int GardenCharacterSeriesId { get { return PlayerPrefs.GetInt("GardenCharacterSeriesId"); } set { PlayerPrefs.SetInt("GardenCharacterSeriesId", value); } }
	/// <summary>
	/// キャラクターがプレゼントを持ってくるまでの時間 (分)
	/// </summary>
	public int GardenGiftWaitTime { get { return PlayerPrefs.GetInt("GardenGiftWaitTime"); } set { PlayerPrefs.SetInt("GardenGiftWaitTime", value); } }

	/// <summary>
	/// The setters store the string exactly as given, with no parsing; an unset key reads back as
	/// GetDate's default.
	/// </summary>
	public string GardenCharacterSetTime { get { return GetDate("GardenCharacterSetTime"); } set { PlayerPrefs.SetString("GardenCharacterSetTime", value); } }
	public string GardenGiftReceived { get { return GetDate("GardenGiftReceived"); } set { PlayerPrefs.SetString("GardenGiftReceived", value); } }
	public string PickupDontShowToday { get { return GetDate("PickupDontShowToday"); } set { PlayerPrefs.SetString("PickupDontShowToday", value); } }
	public string EventDontShowToday { get { return GetDate("EventDontShowToday"); } set { PlayerPrefs.SetString("EventDontShowToday", value); } }
	public string NewsDontShowToday { get { return GetDate("NewsDontShowToday"); } set { PlayerPrefs.SetString("NewsDontShowToday", value); } }
	public string CampaignDontShowToday { get { return GetDate("CampaignDontShowToday"); } set { PlayerPrefs.SetString("CampaignDontShowToday", value); } }
	public string LastScreenshotSendTime { get { return GetDate("LastScreenshotSendTime"); } set { PlayerPrefs.SetString("LastScreenshotSendTime", value); } }

	/// <summary>
	/// サーバーでの検証が済んでいない購入
	/// </summary>
	public UnprocessedReceiptList unprocessedReceiptList
	{
		// A missing key reads as "{}", which gives an empty list; each get parses a new object, so
		// a change to it is kept only once it is assigned back through the setter.
		get { return JsonUtility.FromJson<UnprocessedReceiptList>(PlayerPrefs.GetString("unprocessedReceiptList", "{}")); }
		set { PlayerPrefs.SetString("unprocessedReceiptList", JsonUtility.ToJson(value)); }
	}

	static bool GetBool(string key, bool defaultValue)
	{
		// Any nonzero stored int reads as true.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	// 未保存の日時は過去として扱う
	static string GetDate(string key)
	{
		// The default text follows the current culture's date format.
		return PlayerPrefs.GetString(key, DateTime.MinValue.ToString());
	}
}
