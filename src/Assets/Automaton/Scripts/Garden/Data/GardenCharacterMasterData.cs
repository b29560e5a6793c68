using UnityEngine;

/// <summary>
/// 箱庭キャラクターマスターデータ
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/GardenCharacterMasterData")]
public class GardenCharacterMasterData : ScriptableObject {
    /// <summary>
    /// 新規獲得時、true
    /// </summary>
    public bool isNew { get; private set; }
    /// <summary>
    /// データキー   
    /// </summary>
    public string nameKey;
    /// <summary>
    /// 説明文キー
    /// </summary>
    public string descriptionKey;
    /// <summary>
    /// レアリティタイプ
    /// </summary>
    public GardenCharacterParameter.Rarity rarity;
}
