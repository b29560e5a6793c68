/*
 * Creates one text line under this object for each quest condition, showing the condition's title,
 * in the order the response lists them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// クエストのターゲット条件となる文字列を生成します。
/// 
/// 出現場所：画面左上
/// </summary>
public class ConditionTextController : MonoBehaviour {
	[SerializeField] private GameObject conditionTextPrefab;

	public void Init(QuestListResponseJSON.Result data)
	{
		List<string> conditionList = new List<string>();
		foreach (QuestListResponseJSON.Condition condition in data.condition)
		{
			conditionList.Add(condition.condition.title);
		}

		foreach (string message in conditionList)
		{
			CreateConditionText(message);
		}
	}

	/// <summary>
	/// リストに追加したターゲット条件の数だけ文章を生成します。
	/// </summary>
	private void CreateConditionText(string message){
		var obj = Instantiate (conditionTextPrefab);
		// Passing false keeps the prefab's local layout under this object.
		obj.transform.SetParent (transform, false);
		obj.GetComponent<Text> ().text = message;
	}

}
