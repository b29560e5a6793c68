using System.Collections.Generic;

/// <summary>
/// Stageひとつ分のシナリオデータ
/// </summary>
[System.Serializable]
public class ScenarioSceneData
{
    /// <summary>
    /// シナリオのテキスト
    /// </summary>
    public List<ScenarioTextData> texts = new List<ScenarioTextData>();
}
