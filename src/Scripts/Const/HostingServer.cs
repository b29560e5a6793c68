/*
 * 接続先サーバー
 */
public enum HostingServer
{
	Develop,
	Staging,
	Production,
}

public static class HostingServerExtension
{
	/// <summary>
	/// メディアサーバー上のディレクトリ名
	/// </summary>
	public static string ToURL(this HostingServer host)
	{
		// Any value other than Develop or Staging, including an undefined cast integer, yields the
		// production directory.
		switch (host) {
		case HostingServer.Develop:
			return "develop";
		case HostingServer.Staging:
			return "staging";
		default:
			return "production";
		}
	}
}
