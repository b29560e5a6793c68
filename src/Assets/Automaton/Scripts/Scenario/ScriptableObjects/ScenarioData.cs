using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シナリオデータ
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/ScenarioData")]
public class ScenarioData : ScriptableObject
{
    /// <summary>
    /// Stageごとのシナリオデータ
    /// </summary>
    public List<ScenarioSceneData> scenarios = new List<ScenarioSceneData>();
}

/// <summary>
/// シナリオのテキストデータ
/// </summary>
[System.Serializable]
public class ScenarioTextData
{
    /// <summary>
    /// 日本語
    /// </summary>
    [Multiline]
    public string japan;
    /// <summary>
    /// 英語
    /// </summary>
    [Multiline]
    public string english;
}
