/// <summary>
/// グリッド上の位置（列・行）。範囲外の値も持てる。
/// </summary>
public struct GardenGridPosition
{
	/// <summary>
	/// As a struct, each copy carries its own column and row.
	/// </summary>
	public int column;

	public int row;

	public GardenGridPosition(int column, int row)
	{
		this.column = column;
		this.row = row;
	}
}
