using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エリアマップ上のユーザーのサムネイル。今いるステージの上にいて、初クリアで次のステージへ移動する
/// </summary>
public class ThumbnailController : MonoBehaviour {

    /// <summary>
    /// 1秒あたりの移動量
    /// </summary>
    const float MOVE_SPEED = 300f;

    /// <summary>
    /// ユーザーのサムネイル画像
    /// </summary>
    [SerializeField]
    Image thumbnailImage;

    /// <summary>
    /// 全ステージオブジェクト
    /// </summary>
    GameObject[] stageObjs;

    RectTransform rectTransform;

    /// <summary>
    /// 移動先
    /// </summary>
    Vector2 targetPosition;

    void Awake()
    {
        // プレハブのタグ。AreaMapSceneがこのタグで探す
        this.gameObject.tag = "Thumbnail";
        this.rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="position">今いるステージの位置</param>
    /// <param name="stageObjs">全ステージオブジェクト</param>
    /// <param name="data">ユーザーデータ</param>
    public void Init(Vector2 position, GameObject[] stageObjs, GameUserData data)
    {
        this.stageObjs = stageObjs;
        this.rectTransform.anchoredPosition = position;
        this.targetPosition = position;

        if (!string.IsNullOrEmpty(data.thumbnail))
        {
            StartCoroutine(LoadThumbnail(data.thumbnail));
        }
    }

    IEnumerator LoadThumbnail(string url)
    {
        var _request = new WebRequestUtil.TextureRequest(url);
        yield return _request.Send();
        if (_request.sprite != null)
        {
            this.thumbnailImage.sprite = _request.sprite;
        }
    }

    /// <summary>
    /// 毎フレーム、移動先へ近づく
    /// </summary>
    public void Loop()
    {
        this.rectTransform.anchoredPosition = Vector2.MoveTowards(this.rectTransform.anchoredPosition, this.targetPosition, MOVE_SPEED * Time.deltaTime);
    }

    /// <summary>
    /// 移動前の位置（ひとつ前のステージ）に置く
    /// </summary>
    /// <param name="stageId">移動先のステージ番号</param>
    public void MoveNextInit(int stageId)
    {
        var _position = this.stageObjs[Mathf.Max(stageId - 1, 0)].GetComponent<RectTransform>().anchoredPosition;
        this.rectTransform.anchoredPosition = _position;
        this.targetPosition = _position;
    }

    /// <summary>
    /// 次のステージへ移動し、着くまで待つ
    /// </summary>
    /// <param name="stageId">移動先のステージ番号</param>
    public IEnumerator MoveNextStage(int stageId)
    {
        this.targetPosition = this.stageObjs[stageId].GetComponent<RectTransform>().anchoredPosition;
        yield return new WaitWhile(() => this.rectTransform.anchoredPosition != this.targetPosition);
    }
}
