/*
 * Places the user's thumbnail on the area map over a stage and animates it there. Init stores the
 * stage objects, sets the position and starts loading the user's image when a URL is present. Loop
 * pulses the scale whenever the scene calls it. MoveNextInit and then MoveNextStage carry the
 * thumbnail from the previous stage to the target one. Both look up stageObjs by stage index, so
 * Init has to run first.
 */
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

    void Awake()
    {
        // プレハブのタグ。AreaMapSceneがこのタグで探す
        this.gameObject.tag = "Thumbnail";
        // Cached here because Init and the move methods set anchoredPosition on it.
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

        if (!string.IsNullOrEmpty(data.thumbnail))
        {
            StartCoroutine(LoadThumbnail(data.thumbnail));
        }
    }

    IEnumerator LoadThumbnail(string url)
    {
        var _request = new WebRequestUtil.TextureRequest(url);
        yield return _request.Send();
        // On a failed load the prefab's own sprite stays.
        if (_request.sprite != null)
        {
            this.thumbnailImage.sprite = _request.sprite;
        }
    }

    /// <summary>
    /// 毎フレーム、サムネイルを小さく弾ませる
    /// </summary>
    public void Loop()
    {
        // Scale swings between 0.95 and 1.05; at 4 radians per second one pulse takes about 1.57
        // seconds.
        this.transform.localScale = Vector3.one * (1f + 0.05f * Mathf.Sin(Time.time * 4f));
    }

    /// <summary>
    /// 移動前の位置（ひとつ前のステージ）に置く
    /// </summary>
    /// <param name="stageId">移動先のステージ番号</param>
    public void MoveNextInit(int stageId)
    {
        // Index is stageId minus one, clamped: for stageId 3 it uses index 2, for stageId 0 it
        // uses index 0, so the thumbnail already sits on the target and the move ends at once.
        this.rectTransform.anchoredPosition = this.stageObjs[Mathf.Max(stageId - 1, 0)].GetComponent<RectTransform>().anchoredPosition;
    }

    /// <summary>
    /// 次のステージへ移動し、着くまで待つ
    /// </summary>
    /// <param name="stageId">移動先のステージ番号</param>
    public IEnumerator MoveNextStage(int stageId)
    {
        var _target = this.stageObjs[stageId].GetComponent<RectTransform>().anchoredPosition;
        while (this.rectTransform.anchoredPosition != _target)
        {
            // At 300 units per second and 60 frames, each step is 5 units; MoveTowards never
            // overshoots, so the position lands exactly on the target and the loop ends.
            this.rectTransform.anchoredPosition = Vector2.MoveTowards(this.rectTransform.anchoredPosition, _target, MOVE_SPEED * Time.deltaTime);
            yield return null;
        }
    }
}
