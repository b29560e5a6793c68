/// <summary>
/// 同じセルで重なったスプライトの描画優先度。値の大きい方が手前に描画される。
/// </summary>
public enum GardenRenderingPriority
{
	// 飾り（歩ける飾りの上ではキャラクターが手前）
	Decoration = 0,
	// キャラクター
	Character = 1,
}
