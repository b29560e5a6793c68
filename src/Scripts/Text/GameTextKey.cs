/*
 * コードから参照するテキストキー
 */
public static class GameTextKey
{
	/// <summary>
	/// Each value matches its name and is looked up as a key in the current language's text list.
	/// </summary>
	public const string CANCEL = "CANCEL";
	public const string CLOSE = "CLOSE";
	public const string EVENT_OVER = "EVENT_OVER";
	public const string EVENT_PERIOD = "EVENT_PERIOD";
	public const string EVENT_RANKING = "EVENT_RANKING";
	public const string EVENT_REWARD = "EVENT_REWARD";
	public const string IMPORTANT_NOTICES = "IMPORTANT_NOTICES";
	public const string RANK = "RANK";
	public const string RANKING = "RANKING";
	public const string REWARD_LIST = "REWARD_LIST";
	public const string SNS_MODAL_TEXT = "SNS_MODAL_TEXT";
	public const string YEN_WORTH = "YEN_WORTH";
	public const string YOUR_RANKING = "YOUR_RANKING";

	/// <summary>
	/// アイテム名のキー
	/// </summary>
	public static string GetNameKey(int goodsTypeId, int goodsId)
	{
		// Builds the key from both ids: goodsTypeId 2 with goodsId 15 gives GOODS_NAME_2_15.
		return "GOODS_NAME_" + goodsTypeId + "_" + goodsId;
	}
}
