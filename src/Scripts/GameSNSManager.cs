/*
 * Reports that no one is logged in and gives an empty user id and token. TakeScreenShot only waits
 * for the end of the frame. Share records the text and ignores the image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * SNS (Facebook) マネージャー
 * SNS の SDK を持たない: ログインできず、シェアは記録するだけ
 */
public class GameSNSManager : MonoBehaviour
{
	public readonly List<string> sharedTexts = new List<string>();

	public void Init()
	{
	}

	public bool IsLoggedIn()
	{
		return false;
	}

	public string GetUserId()
	{
		return string.Empty;
	}

	public string GetAccessToken()
	{
		return string.Empty;
	}

	public void Logout()
	{
	}

	public IEnumerator TakeScreenShot()
	{
		yield return new WaitForEndOfFrame();
	}

	public void Share(string text, Texture2D image)
	{
		sharedTexts.Add(text);
	}
}
