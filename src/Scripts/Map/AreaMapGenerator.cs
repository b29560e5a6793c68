/*
 * Builds, stacks and recycles the vertical area-map pages. Init picks the running event, loads the
 * novel list, clears its children and requests the head quest's details. From those it derives the
 * cleared area and stage and the maximum area, then creates up to three pages around the current
 * area. CreateAreaMap caches area quest ids and per-area quest lists, takes a page from a pool
 * keyed by area parity or instantiates the matching prefab, and positions it by index.
 * DeleteAreaMap removes the first or last page and pools it when that parity slot is empty. Init
 * sets MapType, novelList and canvasTF, which CreateAreaMap relies on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// エリアマップ生成クラス
/// </summary>
public class AreaMapGenerator : MonoBehaviour {

    /// <summary>
    /// エリアマップ名のプレフィックス
    /// </summary>
    const string AREA_MAP_OBJ_NAME = "AreaMap_";


    /// <summary>
    /// エリアマッププレハブのアドレス
    /// [0]が奇数、[1]が偶数のマッププレハブのアドレスを設定
    /// </summary>
    [SerializeField]
    GameObject[] areaMapPrefabs;

    /// <summary>
    /// ゲームマネージャクラス
    /// </summary>
    GameManager gameManager;

    /// <summary>
    /// キャンバスのTransform :　エリアがロードしてから利用するため（卯月ちゃんタップ）
    /// </summary>
    Transform canvasTF;

    /// <summary>
    /// シナリオ判定用リストクラス
    /// 該当ステージを含んでいたらシナリオステージ
    /// </summary>
    NovelStageList novelList;

    /// <summary>
    /// 1つ目に見えるマップ
    /// </summary>
    GameObject _currentStageObj = null;

    /// <summary>
    /// 現在のエリアID
    /// </summary>
    public int CurrentAreaID { get; private set; }

    /// <summary>
    /// 最大エリアID
    /// </summary>
    public int MaxAreaID { get; private set; }

    /// <summary>
    /// クリアしているエリアID
    /// </summary>
    public int ClearedAreaID { get; private set; }

    /// <summary>
    /// クリアしているステージID
    /// </summary>
    public int ClearedStageID { get; set; }

    /// <summary>
    /// イベントステージID
    /// </summary>
    public int EventStageId { get; private set; }


    /// <summary>
    /// エリアマップの種類
    /// </summary>
    public AreaMapType MapType { get; private set; }


    /// <summary>
    /// エリアIDとクエストIDのリスト
    /// </summary>
    Dictionary<int, int> areaIdList = new Dictionary<int, int>();

    /// <summary>
    /// エリアIDと１つのエリアマップ枚の情報
    /// </summary>
    Dictionary<int, QuestListResponseJSON.Result[]> areaDataList = new Dictionary<int, QuestListResponseJSON.Result[]>();

    /// <summary>
    /// ロードしたマップの数をキープしておくやつ
    /// </summary>
    LinkedList<GameObject> areaMapList = new LinkedList<GameObject>();

    /// <summary>
    /// エリアマッププール用
    /// </summary>
    Dictionary<int, GameObject> poolAreaMapList = new Dictionary<int, GameObject>();

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="canvasTF">キャンバスのTransform :　エリアがロードしてから利用するため（卯月ちゃんタップ）</param>
    /// <param name="gameManager">ゲームマネージャクラス</param>
    /// <param name="userResponse">ユーザー情報のレスポンス</param>
    /// <param name="parameter">パラメータクラス</param>
    /// <param name="eventData">イベントのデータ。EventStageIDを特定するのに使う</param>
    /// <returns></returns>
    public IEnumerator Init(Transform canvasTF, GameManager gameManager, UserGetResponseJSON.Response userResponse, AreaMapScene.Parameter parameter, EventDetailResponseJSON.Event[] eventData = null)
    {
        this.gameManager = gameManager;
        this.canvasTF = canvasTF;

        // If several events are in progress, the last one in the array wins. The times are
        // compared with the device's local clock and must match the format exactly, or ParseExact
        // throws.
        if(eventData != null)
        {
            foreach(EventDetailResponseJSON.Event _event in eventData)
            {
                //  イベント期間中の場合（現在時刻がイベントの現在時刻より後で、かつイベントの終了時刻より前の場合）
                if (System.DateTime.Compare(System.DateTime.Now, System.DateTime.ParseExact(_event.start_at, "yyyy-MM-dd HH:mm:ss", null)) >= 0 &&
                    System.DateTime.Compare(System.DateTime.Now, System.DateTime.ParseExact(_event.end_at, "yyyy-MM-dd HH:mm:ss", null)) <= 0)
                {
                    this.EventStageId = _event.quest_id;
                }
            }
        }

        // シナリオが開放されているかをチェックするためのリストをロード
        var _novelListLoader = gameManager.assetBundle.NovelStageListData();
        yield return _novelListLoader.Load();

        this.novelList = _novelListLoader.asset;

        MapType = parameter.mapType;

        // Destroys every existing child page. Destroy takes effect at the end of the frame, so
        // childCount and indexing stay stable during the loop.
        Transform groundTransform = this.transform;
        for (var childIndex = 0; childIndex < groundTransform.childCount; childIndex++)
            {
                Destroy(groundTransform.GetChild(childIndex).gameObject);
        }

        // とりあえずエリアIDを調べるためにリクエスト
        var _headQuestId = this.GetHeadQuestId(userResponse.head_of_stage);
        Debug.Log("[AreaMapGenerator] Head of quest_id  = " + _headQuestId);
        Debug.Log("[AreaMapGenerator] Head of title  = " + userResponse.head_of_stage.title);
        var _areaMapRequest = this.gameManager.api.Post(new QuestDetailRequestJSON(_headQuestId));
        yield return _areaMapRequest.Send();

        // The title is a 1-based area number, so subtracting 1 gives the area index used as the
        // key. For example, title "3" stores the response id under area 2.
        this.areaIdList.Add(int.Parse(_areaMapRequest.result.response.title) - 1, _areaMapRequest.result.response.id);

        // parent_total counts the areas, so subtracting 1 gives the highest area index.
        this.MaxAreaID = _areaMapRequest.result.response.parent_total - 1;
        Debug.Log("[AreaMapGenerator] Max area id = " + this.MaxAreaID);

        if (userResponse.head_of_stage.IsDefault())
        {
            this.ClearedAreaID = 0;
            this.ClearedStageID = 0;
        }
        else
        {
            // The area just added is the only entry with this id, so Single returns its key.
            this.ClearedAreaID = (from id in this.areaIdList where id.Value == _areaMapRequest.result.response.id select id).Single().Key;
            // Pages hold 15 stages, so taking the title modulo 15 gives the position within a
            // page. For example, title 32 gives 2.
            this.ClearedStageID = int.Parse(userResponse.head_of_stage.title) % 15;

            // A result of 0 means the last stage of an area was cleared. On the final area the
            // stage stays at 14. Otherwise play moves on to the next area at stage 0; for example,
            // title 30 on area 1 below the maximum becomes area 2.
            if (this.ClearedStageID == 0)
            {
                if (MaxAreaID <= this.ClearedAreaID)
                {
                    this.ClearedStageID = 14;
                }
                else
                {
                    this.ClearedAreaID++;
                }
            }
        }

        CurrentAreaID = this.ClearedAreaID;

        var currentQuestId = this.GetCurrentQuestId(parameter, userResponse);

        // A second request is needed only when the current quest differs from the head quest. Its
        // area becomes the center page, and its id is recorded unless it is already known.
        if (_headQuestId != currentQuestId)
        {
            _areaMapRequest = this.gameManager.api.Post(new QuestDetailRequestJSON(currentQuestId));
            yield return _areaMapRequest.Send();

            CurrentAreaID = int.Parse(_areaMapRequest.result.response.title) - 1;
            if (!this.areaIdList.ContainsKey(CurrentAreaID))
            {
                this.areaIdList.Add(CurrentAreaID, _areaMapRequest.result.response.id);
            }
        }

        Debug.Log("[AreaMapGenerator] CurrentAreaID = " + CurrentAreaID);
        Debug.Log("[AreaMapGenerator] ClearedStageID = " + ClearedStageID);

        // 現在のエリアマップ前後読み込み
        var _index = 0;
        // Tries areas from CurrentAreaID - 1 to CurrentAreaID + 1. Negative indexes are skipped,
        // and the loop stops at the first area past the cleared area or the maximum. For example,
        // current 2, cleared 4 and maximum 9 create areas 1, 2 and 3.
        for (var i = -1; i < 2; i++)
        {
            _index = CurrentAreaID + i;
            if (_index < 0)
            {
                Debug.Log("[MapGenerator] Init : 初期化エリアマップ - 0より前 - continue");
                continue;
            }

            // 未開放状態(記録されているprogの位置)
            if (_index > ClearedAreaID)
            {
                Debug.Log("[MapGenerator] Init : 初期化エリアマップ - 未開放 - break");
                break;
            }

            // nowAreaIDが最大数
            if (_index > MaxAreaID)
            {
                Debug.Log("[MapGenerator] Init : 初期化エリアマップ - nowAreaIDが最大数 - break");
                break;
            }

            yield return new WaitForSeconds(0.5f);
            // Each page is added to the front of the list, so after the loop the highest area
            // index is first.
            yield return this.CreateAreaMap(_index, true);
        }

    }

    /// <summary>
    /// エリアマップ生成
    /// </summary>
    /// <param name="areaIndex">エリアマップのインデックス</param>
    /// <param name="isFoward">先頭からの生成</param>
	/// <returns>コルーチン用</returns>
    public IEnumerator CreateAreaMap(int areaIndex, bool isFoward)
    {
        // 5,9...マップの下から5行目はエリアマップ決定用のデータがないためエリアIDが取れない
        // 前回のエリアマップデータから取れないため取得する
        if (!this.areaIdList.ContainsKey(areaIndex))
        {
            // Area quest ids that have not been seen yet are fetched from the parent list, and the
            // first result's id is stored for this area index.
            var _areaMapRequest = this.gameManager.api.Post(new QuestListRequestJSON(GetParentQuestId(), 1, areaIndex));
            yield return _areaMapRequest.Send();
            this.areaIdList.Add(areaIndex, _areaMapRequest.result.response.results[0].id);
        }

        // 生成するエリアのステージ情報が保存されていない場合、リクエストで取ってリストに保存
        if (!this.areaDataList.ContainsKey(areaIndex))
        {
            var _requestAreaMap = this.gameManager.api.Post(new QuestListRequestJSON(this.areaIdList[areaIndex], 15, 0));
            yield return _requestAreaMap.Send();

            // An empty result ends the call without caching anything or creating a page, so a
            // later call will request the list again.
            if (_requestAreaMap.result.response.results.Length < 1)
            {
                Debug.Log("エリアデータが空");
                yield break;
            }

            this.areaDataList.Add(areaIndex, _requestAreaMap.result.response.results);
        }

        QuestListResponseJSON.Result[] _dataList = this.areaDataList[areaIndex];

        // エリアIDを記録しとく
        var _areaId = areaIndex;

        // Area parity picks both the prefab index and the pool key: 0 for even area IDs and 1 for
        // odd ones.
        var _stageTypeId = _areaId % 2;     // %2 してタイプIDを取得
        GameObject _obj = null;

        // The pool holds at most one page per parity. A pooled page is reactivated and removed
        // from the pool before reuse.
        if (!poolAreaMapList.ContainsKey(_stageTypeId))
        {
            // 新たに生成
            Debug.Log("新たに生成 => " + _stageTypeId);
            _obj = Instantiate(this.areaMapPrefabs[_stageTypeId]);
            _obj.transform.SetParent(transform, false);
            _obj.transform.GetChild(0).transform.localPosition = Vector3.zero;
        }
        else
        {
            _obj = poolAreaMapList[_stageTypeId];
            _obj.SetActive(true);
            poolAreaMapList.Remove(_stageTypeId);
        }

        _obj.name = AREA_MAP_OBJ_NAME + _areaId;

        // isPlayingNow is true only for the cleared area, so only that page creates a thumbnail.
        yield return _obj.GetComponent<AreaMap>().Init(_dataList, this.gameManager, this.novelList, _areaId, this.areaIdList[areaIndex], _areaId == this.ClearedAreaID, canvasTF, this);

        if (isFoward)
        {
            this.areaMapList.AddFirst(_obj);
        }
        else
        {
            this.areaMapList.AddLast(_obj);
        }

        var _rect = _obj.GetComponent<RectTransform>();
        // Pages are stacked by index. For example, with a page height of 1920, area 3 sits at y
        // 5760.
        var posY = _rect.sizeDelta.y * areaIndex;
        _rect.anchoredPosition = new Vector2(0, posY);

        // Records the page for area 0, which GetFirstStageObj reads. It stays null until area 0
        // has been created.
        if (_areaId == 0)
        {
            _currentStageObj = _obj;
        }
    }

    /// <summary>
    /// 一番上か一番下のエリアマップを削除
    /// </summary>
    /// <param name="isFoward">前から削除処理</param>
    public void DeleteAreaMap(bool isFoward)
    {
        // The list must not be empty, because First or Last would then be null.
        GameObject _obj = isFoward ? areaMapList.First.Value : areaMapList.Last.Value;

        var _area = _obj.GetComponent<AreaMap>();
        // Only one page per parity is kept. The first one is reset by Delete and pooled, and any
        // later page of the same parity is destroyed.
        if (!this.poolAreaMapList.ContainsKey(_area.GetStageTypeID()))
        {
            _area.Delete();
            this.poolAreaMapList.Add(_area.GetStageTypeID(), _obj);
        }
        else
        {
            Destroy(_obj);
        }

        if (isFoward)
        {
            // The page is taken off the same end of the list that it was read from.
            this.areaMapList.RemoveFirst();
        }
        else
        {
            this.areaMapList.RemoveLast();
        }
    }

    /// <summary>
    /// 最初に表示されるエリア
    /// </summary>
    /// <returns>ステージオブジェクト</returns>
    public GameObject GetFirstStageObj()
    {
        return _currentStageObj.GetComponent<AreaMap>().GetFirstStage();
    }

    /// <summary>
    /// シナリオIDを取得する
    /// </summary>
    /// <returns>シナリオID、シナリオが存在しない場合、-1</returns>
    /// <param name="stageID">ステージのID</param>
    public int GetScenarioId(int stageID)
    {
        // Returns -1 when the stage is not in the novel list.
        return System.Array.IndexOf(novelList.StageIdList, stageID);
    }

    /// <summary>
    /// 現在進行中のステージIDを取得
    /// </summary>
    /// <param name="parameter">シーンのパラメータ</param>
    /// <param name="responce">サーバーから送られてきたデータ</param>
    int GetCurrentQuestId(AreaMapScene.Parameter parameter, UserGetResponseJSON.Response responce)
    {
        // Uses the last played quest when one was played and it was not a first clear. Otherwise
        // it falls back to the head quest.
        if (parameter.lastPlayedId > 0 && !parameter.isFirstClear)
        {
            return parameter.lastPlayedQuestId;
        }

        return this.GetHeadQuestId(responce.head_of_stage);
    }

    /// <summary>
    /// おすすめパズルを考慮して、クリア済みのパズルかどうかを判断する
    /// </summary>
    /// <param name="head"></param>
    /// <returns></returns>
    int GetHeadQuestId(UserGetResponseJSON.HeadStage head)
    {
        if (head.IsDefault())
        {
            return this.GetParentQuestId() + 1;
        }

        return head.quest_id;
    }

    /// <summary>
    /// mapTypeから親のクエストIDを取得
    /// </summary>
    int GetParentQuestId()
    {
        // Every type other than Challenge uses the story map's parent id.
        switch (MapType)
        {
            default:
                return AreaMapScene.STORY_MAP_ID;
            case AreaMapType.Challenge:
                return AreaMapScene.CHALLENGE_MAP_ID;
        }
    }
}
