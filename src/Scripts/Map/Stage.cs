using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エリアマップのステージアイコン
/// </summary>
public class Stage : MonoBehaviour {

    /// <summary>
    /// ステージ番号
    /// </summary>
    [SerializeField]
    Text stageNumberText;

    /// <summary>
    /// 獲得した星 [Inspectorから設定]
    /// </summary>
    [SerializeField]
    GameObject[] stars;

    /// <summary>
    /// イベントステージのアイコン
    /// </summary>
    [SerializeField]
    GameObject eventIcon;

    [SerializeField]
    Button button;

    /// <summary>
    /// ステージのデータ
    /// </summary>
    QuestListResponseJSON.Result data;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data">ステージのデータ</param>
    /// <param name="canPlay">挑戦できるかどうか</param>
    /// <param name="isEvent">イベントステージかどうか</param>
    /// <param name="mapType">エリアマップの種類</param>
    public void Init(QuestListResponseJSON.Result data, bool canPlay, bool isEvent, AreaMapType mapType)
    {
        this.data = data;
        this.name = "stage_" + data.id;
        this.stageNumberText.text = mapType == AreaMapType.Challenge ? "EX" + data.title : data.title;
        this.button.interactable = canPlay;
        this.eventIcon.SetActive(isEvent);

        var _starCount = data.status != null ? data.status.star_count : 0;
        for (var i = 0; i < this.stars.Length; i++)
        {
            this.stars[i].SetActive(i < _starCount);
        }
    }

    /// <summary>
    /// ステージ破棄
    /// </summary>
    public void Delete()
    {
        this.data = null;
        this.name = "stage_empty";
    }

    /// <summary>
    /// ステージのデータを取得
    /// </summary>
    public QuestListResponseJSON.Result GetData()
    {
        return this.data;
    }

    /// <summary>
    /// ステージがタップされた
    /// </summary>
    public void OnClick()
    {
        if (this.data == null || !this.button.interactable)
        {
            return;
        }
        GameObject.FindWithTag("GameScene").GetComponent<AreaMapScene>().OnStageSelect(this.data);
    }
}
