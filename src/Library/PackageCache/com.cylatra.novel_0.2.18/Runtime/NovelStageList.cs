/*
 * ScriptableObject holding an array of stage ids, made from the asset menu.
 */
using UnityEngine;

/*
 * ノベルを再生するステージIDの一覧 (アセットバンドル novel/stageid)
 */
[CreateAssetMenu(menuName = "ScriptableObject/NovelStageList")]
public class NovelStageList : ScriptableObject
{
	public int[] StageIdList;
}
