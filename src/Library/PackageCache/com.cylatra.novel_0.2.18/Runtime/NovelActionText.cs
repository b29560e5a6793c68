/*
 * Shows localized dialogue with a typewriter effect. GetInstance stores the language and user
 * name. GetAsset loads the text list for a novel id into a key-to-text dictionary, replacing
 * %user_name% with the stored name. Init clears the text box and selects fonts for the language.
 * PlayAction shows the speaker's name and icon and starts TypeWriter for each enabled entry.
 * isNext, set only through SetIsNext, makes TypeWriter print the rest of the text at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class NovelActionText : MonoBehaviour, NovelActionInterface
{
	const float TEXT_SPEED = 0.05f;
	const int NAME_FONT_SIZE = 28;
	const int MAIN_FONT_SIZE = 35;
	[SerializeField]
	Image textArea;
	[SerializeField]
	Text mainText;
	[SerializeField]
	Text nameText;
	[SerializeField]
	Image[] speakObject;
	[SerializeField]
	Image textEnd;
	GameAssetBundleManager assetBundleManager;
	SystemLanguage language;
	Dictionary<string, string> dictionary;

	[SerializeField]
	Font BabyPop;
	[SerializeField]
	Font MarugoSmall;
	[SerializeField]
	Font Gospel;

	bool isNext;
	string userName;

	public NovelActionText GetInstance(GameAssetBundleManager assetBundleManager, SystemLanguage lang, string userName)
	{
		this.assetBundleManager = assetBundleManager;
		language = lang;
		this.userName = userName;
		dictionary = new Dictionary<string, string>();

		return this;
	}

	public IEnumerator GetAsset(int novelId)
	{
		GameAssetBundleLoader<LocalizationTextList> loader = assetBundleManager.NovelLocalizetionData(language, novelId);
		yield return loader.Load();
		LocalizationTextList list = loader.asset;

		// The dictionary is emptied before each load. A key that appears twice in one list makes
		// Add throw.
		dictionary.Clear();
		for (int i = 0; i < list.items.Length; i++)
		{
			LocalizationTextList.Item item = list.items[i];
			//%user_name%を置き換え
			dictionary.Add(item.key, item.text.Replace("%user_name%", userName));
		}
	}

	public void SetFont()
	{
		//ローカライズの言語設定のフォントを切り替える
		switch (language)
		{
			// Japanese uses MarugoSmall for the body and Gospel for names. Every other language
			// uses BabyPop for both.
			case SystemLanguage.Japanese:
				mainText.font = MarugoSmall;
				nameText.font = Gospel;
				break;
			default:
				mainText.font = BabyPop;
				nameText.font = BabyPop;
				break;
		}
	}

	public void Init()
	{
		textArea.gameObject.SetActive(false);
		mainText.text = string.Empty;
		nameText.text = string.Empty;
		//上に揃える為にこちらを０にする
		ChangeSpeakPosition(0);
		textEnd.gameObject.SetActive(false);
		SetFont();
		mainText.fontSize = MAIN_FONT_SIZE;
		nameText.fontSize = NAME_FONT_SIZE;
	}

	public void SetIsNext(bool isNext)
	{
		this.isNext = isNext;
	}

	//誰が話しているか示すアイコンを非表示に変更
	public void DisableSpeakPosition()
	{
		foreach (Image im in speakObject)
		{
			im.gameObject.SetActive(false);
		}
	}

	//誰が話しているか示すアイコンを指定したキャラクター側に変更
	public void ChangeSpeakPosition(int position)
	{
		DisableSpeakPosition();
		// All icons are hidden first so exactly one stays visible. position must be a valid index
		// into speakObject.
		speakObject[position].gameObject.SetActive(true);
	}

	public IEnumerator PlayAction(NovelData data)
	{
		List<Coroutine> lineActions = new List<Coroutine>();
		//メインのテキスト処理
		foreach (NovelData.TextData value in data.Text)
		{
			textArea.gameObject.SetActive(value.IsEnable);
			textEnd.gameObject.SetActive(false);

			if (!value.IsEnable)
			{
				//テキストの効果を消す
				DisableSpeakPosition();
				nameText.text = string.Empty;
				mainText.text = string.Empty;
				continue;
			}

			// NameKey and TextKey must exist in the loaded dictionary, or the lookup throws.
			nameText.text = dictionary[value.NameKey];
			ChangeSpeakPosition(value.TextPosition);
			lineActions.Add(StartCoroutine(TypeWriter(value.TextKey)));
		}

		foreach (Coroutine cor in lineActions)
		{
			yield return cor;
		}
	}

	//タイプライター形式でテキストを表示
	public IEnumerator TypeWriter(string textKey)
	{
		string finishText = dictionary[textKey];
		string currentText = string.Empty;

		foreach (char nextChar in finishText)
		{
			// Waits 0.05 s before each character, so 20 characters take about 1 s. isNext is
			// checked after the wait, so a skip shows up within one interval.
			yield return new WaitForSeconds(TEXT_SPEED);
			if (isNext)
			{
				//次アクションが実行された時に残りのテキストを表示させて強制的に終了
				EndText(finishText);
				yield break;
			}
			currentText += nextChar;
			mainText.text = currentText;
		}

		// The textEnd marker is shown both after normal completion and after a skip.
		EndText(finishText);

		yield break;
	}

	//テキストを強制的に出力する
	public void EndText(string finishText)
	{
		mainText.text = finishText;
		textEnd.gameObject.SetActive(true);
	}
}
