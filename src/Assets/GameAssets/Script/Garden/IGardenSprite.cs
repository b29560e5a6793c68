using UnityEngine;

/// <summary>
/// SpriteStudio で描画される箱庭の飾り・キャラクター。
/// GardenLayer がスプライトレイヤーに載せ、表示判定と奥行き順の並べ替えをする。
/// </summary>
public interface IGardenSprite
{
	Transform transform
	{
		get;
	}

	// 現在いるセル（飾りは原点のセル）
	GardenCell cell
	{
		get;
	}

	// 同じセルで重なったときの描画優先度
	GardenRenderingPriority renderingPriority
	{
		get;
	}

	// source から見て最も近い自分のセル（奥行き順の比較に使う）
	GardenCell GetClosestCellFrom(IGardenSprite source);

	// 描画するレイヤーの DrawManager を設定する
	void SetDrawManager(Script_SpriteStudio_ManagerDraw drawManager);

	// カメラの表示範囲内にあるフレームで呼ばれる
	void SetVisibleFlag();

	// SetVisibleFlag の有無に従って表示・非表示を切り替える
	void UpdateVisibility();
}
