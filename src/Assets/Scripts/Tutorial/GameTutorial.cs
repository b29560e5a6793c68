/// <summary>
/// チュートリアルの種類と状態
/// </summary>
public static class GameTutorial {
  /// <summary>
  /// TutorialManager saves True here when the Dradavan tutorial closes.
  /// </summary>
  public enum BooleanState {
    False,
    True,
  }

  public enum Type {
    DradavanCharacter,
  }
}
