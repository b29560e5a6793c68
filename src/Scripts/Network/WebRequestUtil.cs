/*
 * Small GET helpers: a URL builder for user screenshots, a request that turns a downloaded texture
 * into a centred sprite, and a request that parses a JSON body into T with JsonUtility. Each Send
 * is a coroutine. On a network error or an HTTP status of 400 or above it logs and ends, leaving
 * sprite or data at null or default, so callers must check the field after waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class WebRequestUtil : MonoBehaviour {
	public static string GetScreenshotURL(int userId) {
		return string.Format("{0}/Screenshots/{1}.png", Config.MediaURLWithHost, userId);
	}

	public class TextureRequest {
		public Sprite sprite;

		private string url;

		public TextureRequest(string url) {
			this.url = url;
		}

		public IEnumerator Send() {
			// The using block disposes the request once the sprite is built or the error path
			// exits.
			using (UnityWebRequest _request = UnityWebRequest.GetTexture(url)) {
				yield return _request.Send();

				if (_request.isError || _request.responseCode >= 400) {
					Debug.Log("ERROR : " + url + " - " + _request.error);
					yield break;
				}

				Texture2D _texture = ((DownloadHandlerTexture)_request.downloadHandler).texture;
				Rect _rect = new Rect(0, 0, _texture.width, _texture.height);
				Vector2 _anchors = new Vector2(0.5f, 0.5f);
				this.sprite = Sprite.Create(_texture, _rect, _anchors);
			}
		}
	}

	public class JsonReuqest<T> {
		public T data;
		private string url;

		public JsonReuqest(string url) {
			this.url = url;
		}

		public IEnumerator Send() {
			using (UnityWebRequest _request = UnityWebRequest.Get(url)) {
				yield return _request.Send();

				if (_request.isError || _request.responseCode >= 400) {
					Debug.Log("ERROR : " + this.url + " - " + _request.error);
					yield break;
				}

				// T must be a type JsonUtility can fill; fields missing from the JSON keep their
				// defaults.
				this.data = JsonUtility.FromJson<T>(_request.downloadHandler.text);
			}
		}
	}
}
