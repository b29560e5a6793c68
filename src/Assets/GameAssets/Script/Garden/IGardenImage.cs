using UnityEngine;

/// <summary>
/// uGUI の Image で描画される箱庭の飾り・吹き出し。
/// GardenLayer がイメージレイヤーに載せる。
/// </summary>
public interface IGardenImage
{
	Transform transform
	{
		get;
	}
}
