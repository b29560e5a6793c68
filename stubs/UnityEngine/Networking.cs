// Stand-in for the Unity engine: UnityEngine.Networking's UnityWebRequest and its handlers, real HTTP through HttpClient, sent at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false, UseCookies = false }) { Timeout = TimeSpan.FromSeconds(30) };

		string url;
		string method;
		List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public bool isDone { get; private set; }
		// a system error (no connection, timeout); an HTTP error status is not one, as in Unity 5
		public bool isError { get; private set; }
		public string error { get; private set; }
		public long responseCode { get; private set; }

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public static UnityWebRequest Get(string url)
		{
			return new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() };
		}

		public static UnityWebRequest GetTexture(string url)
		{
			return new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerTexture() };
		}

		public void SetRequestHeader(string name, string value)
		{
			headers.Add(new KeyValuePair<string, string>(name, value));
		}

		// the request is sent here and now: the operation is done when it returns
		public UnityWebRequestAsyncOperation Send()
		{
			try {
				using (var request = new HttpRequestMessage(new HttpMethod(method), StandIn.Settings.Redirect(url))) {
					if (uploadHandler != null) {
						request.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
					}
					foreach (var header in headers) {
						if (header.Value == null) {
							continue;
						}
						if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) {
							if (request.Content != null) {
								request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
							}
						} else {
							request.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
					using (var response = client.Send(request)) {
						var body = new MemoryStream();
						response.Content.ReadAsStream().CopyTo(body);
						responseCode = (long)response.StatusCode;
						if (downloadHandler != null) {
							downloadHandler.data = body.ToArray();
						}
					}
				}
			} catch (Exception e) {
				isError = true;
				error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host (" + e.Message + ")";
				responseCode = 0;
			}
			isDone = true;
			return new UnityWebRequestAsyncOperation(this);
		}

		// the body is already read into memory: nothing is held
		public void Dispose()
		{
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		UnityWebRequest webRequest;

		public UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
		{
			this.webRequest = webRequest;
		}

		public override bool isDone
		{
			get { return webRequest.isDone; }
		}
	}

	public class UploadHandler
	{
		internal byte[] data;
	}

	public class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			this.data = data;
		}
	}

	public class DownloadHandler
	{
		internal byte[] data;

		// the body as UTF-8, without a byte order mark
		public string text
		{
			get {
				if (data == null) {
					return "";
				}
				int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, bom, data.Length - bom);
			}
		}
	}

	public class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class DownloadHandlerTexture : DownloadHandler
	{
		Texture2D loaded;

		// a blank texture of the image's size (read from a PNG header), 8x8 for anything else, as Unity's error texture
		public Texture2D texture
		{
			get {
				if (loaded == null) {
					bool png = data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
					loaded = png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
				}
				return loaded;
			}
		}

		int BigEndian(int offset)
		{
			return data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];
		}

		public static Texture2D GetContent(UnityWebRequest www)
		{
			return ((DownloadHandlerTexture)www.downloadHandler).texture;
		}
	}
}

namespace UnityEngine
{
	// the legacy networking API: only this device's address, which the stand-in keeps on loopback
	public static class Network
	{
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
	}

	public struct NetworkPlayer
	{
		public string ipAddress { get { return "127.0.0.1"; } }
	}
}
