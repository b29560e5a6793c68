/*
 * Posts the device and user ids to the token endpoint as JSON and parses access_token from the
 * reply. On a timeout, a transport error or any status of 400 or above, it shows the error modal,
 * waits for it and retries from the start. It repeats this until a request succeeds, so result is
 * set only on success.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/*
 * アクセストークンの取得
 */
public class AccessTokenRequest
{
	[Serializable]
	public class RequestJSON : IRequestJSON
	{
	}

	[Serializable]
	public class ResponseJSON : IResponseJSON
	{
		public Response response;

		[Serializable]
		public class Response
		{
			public string access_token;
		}
	}

	private GameAPIManager apiManager;

	public AccessTokenRequest(GameAPIManager apiManager)
	{
		this.apiManager = apiManager;
	}

	public ResponseJSON result { get; private set; }

	public IEnumerator Send()
	{
		RequestJSON json = new RequestJSON();
		// The ids come from the API manager, so they must be set there before Send.
		json.SetRequestBody(apiManager.deviceId, apiManager.userId);

		using (UnityWebRequest webRequest = new UnityWebRequest(apiManager.hostURL + "api/token", "POST"))
		{
			webRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonUtility.ToJson(json)));
			webRequest.downloadHandler = new DownloadHandlerBuffer();
			webRequest.SetRequestHeader("Content-Type", "application/json");
			yield return new WaitForResponseOrTimeout(webRequest);

			// isDone is false when WaitForResponseOrTimeout gave up, so a timeout takes the same
			// retry path as an error.
			if (!webRequest.isDone || webRequest.isError || webRequest.responseCode >= 400)
			{
				yield return apiManager.error.Open("TIMEOUT", true, false);
				// Each retry nests a new Send inside this one and builds a new request, and the
				// using block disposes the failed one.
				yield return Send();
				yield break;
			}

			result = JsonUtility.FromJson<ResponseJSON>(webRequest.downloadHandler.text);
		}
	}
}
