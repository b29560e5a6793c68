/// <summary>
/// 箱庭キャラクターのパラメータ。プレハブとマスターデータに設定される。
/// </summary>
public static class GardenCharacterParameter
{
	/// <summary>
	/// 向き（アニメーション名の front/back, left/right）
	/// </summary>
	public enum Direction
	{
		LeftFront,
		LeftBack,
		RightFront,
		RightBack,
	}

	/// <summary>
	/// 待機時間。値は秒数
	/// </summary>
	public enum IdleDuration
	{
		Short = 2,
		Normal = 4,
		Long = 8,
	}

	/// <summary>
	/// 歩く速さ。値の 1/10 が 1 フレームに進む距離
	/// </summary>
	public enum WalkSpeed
	{
		Slow = 10,
		Normal = 15,
		Fast = 20,
	}

	/// <summary>
	/// 待機のあとに歩く頻度。値は百分率
	/// </summary>
	public enum WalkFrequency
	{
		Low = 20,
		Normal = 50,
		High = 80,
	}

	/// <summary>
	/// 一度に歩くセル数
	/// </summary>
	public enum WalkDistance
	{
		Short = 1,
		Normal = 3,
		Long = 5,
	}

	/// <summary>
	/// レアリティ。値は星の数
	/// </summary>
	public enum Rarity
	{
		Star1 = 1,
		Star2 = 2,
		Star3 = 3,
		Star4 = 4,
		Star5 = 5,
	}
}
