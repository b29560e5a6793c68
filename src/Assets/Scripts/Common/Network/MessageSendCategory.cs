// メッセージで送るもの（MessageSendRequestJSONのitemId）
public enum MessageSendCategory
{
	/// <summary>
	/// Numbering starts at 1, so a default zero value names no category.
	/// </summary>
	Heart = 1,
}
