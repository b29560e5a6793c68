// Stand-in for the UniClipboard plug-in: no system clipboard; the text set is kept in UniClipboard.text.
public static class UniClipboard
{
	public static string text { get; private set; }

	public static void SetText(string value) { text = value; }
}
