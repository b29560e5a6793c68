using UnityEngine;

public static class Config {

	/// <summary>
	/// デバッグ要素を追加するかどうか. (projectの共通要素).
	/// </summary>
	/// <value><c>true</c> if debug mode; otherwise, <c>false</c>.</value>
	public static readonly bool DebugMode =
#if IGNORE_ALL_BUG
	#if DEBUG
	false;
	#else
	false;
	#endif
#else
		false;
#endif


	public const string VersionName = "1.1.11";

	public const int VersionCodeForIOS = 131;

	public const int VersionCodeForAndroid = 30;

	public const string BundleId = "com.torlenor.ixrolor.magicalpuzzle";

	public static class Colors {
		public static readonly Color32 WHITE = new Color32(0xff, 0xff, 0xff, 0xff);
		public static readonly Color32 BROWN = new Color32(0xb7, 0x34, 0x00, 0xff);
		public static readonly Color32 ORANGE = new Color32(0xff, 0x8a, 0x00, 0xff);
		public static readonly Color32 YELLOW = new Color32(0xf9, 0xff, 0x56, 0xff);
		public static readonly Color32 PINK = new Color32(0xe6, 0x1e, 0x54, 0xff);
		public static readonly Color32 PURPLE = new Color32(0x85, 0x5b, 0xf3, 0xff);
	}

	public const string IOSStoreURL = "https://apps.store.example/app/id0000000000?l=ja&ls=1&mt=8";
	public const string AndroidStoreURL = "https://www.google.co.jp/";

	static HostingServer _host = HostingServer.Production;

	/// <summary>
	/// メディアサーバURL
	/// </summary>
	public const string MediaURL = "https://static.media.example/";

	public static void ChangeHost(HostingServer host) {
		_host = host;
		MediaURLWithHost = MediaURL + _host.ToURL();
	}

	public static HostingServer Host {
		get {
			return _host;
		}
		set {
			ChangeHost(value);
		}
	}

	public static string MediaURLWithHost {
		get;
		private set;
	}

	static Config() {
		MediaURLWithHost = MediaURL + Host.ToURL();
	}
}
