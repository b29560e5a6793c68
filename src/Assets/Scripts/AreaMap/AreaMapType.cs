/// <summary>
/// エリアマップの種類
/// </summary>
public enum AreaMapType {
    Story,
    Challenge,
}
