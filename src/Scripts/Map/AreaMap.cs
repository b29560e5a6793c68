/*
 * Sets up one page of the area map and returns it to a reusable state when the page leaves view.
 * Init is a coroutine that loads the background, the effect and the character from asset bundles
 * one after another, sets up the two icon generators, then initializes every stage object. It
 * places a thumbnail only on the page that holds the latest cleared stage. Delete renames and
 * deactivates the page and clears its stages, icons and thumbnail, so AreaMapGenerator can pool it
 * by area parity. Tapping the character opens a present modal, and a flag stops a second modal
 * from opening while one is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エリアマップ１枚
/// </summary>
public class AreaMap : MonoBehaviour {

    /// <summary>
    /// マッププレゼントモーダル
    /// </summary>
    [SerializeField]
    GameObject mapPresentModalPrefab;

    /// <summary>
    /// 全パズルオブジェクト
    /// </summary>
    [SerializeField]
    GameObject[] stageObjs;

    /// <summary>
    /// サムネイルプレハブ
    /// </summary>
    [SerializeField]
    GameObject thumbnailPrefab;

    /// <summary>
    /// サムネイルを生成する位置
    /// </summary>
    [SerializeField]
    Transform thumbnailTransform;

    /// <summary>
    /// エリアマップにいるジェネレータークラス
    /// </summary>
    [Serializable]
    public class Generators
    {
        /// <summary>
        /// アイコン生成クラス
        /// </summary>
        public ScenarioIconGenerator scenarioIconGenerator;
        /// <summary>
        /// Adds a present icon above each stage whose quest has rewards. It is initialized in Init
        /// and cleared in Delete, alongside the scenario icon generator.
        /// </summary>
        public PresentIconGenerator presentIconGenerator;
    }

    /// <summary>
    /// エリアマップにあるコントローラークラス
    /// </summary>
    [Serializable]
    public class Controllers
    {
        /// <summary>
        /// 卯月ちゃんコントローラークラス
        /// </summary>
        public AreaMapCharaController areaMapCharaController;
    }

    /// <summary>
    /// ジェネレータークラス　[Inspectorから設定]
    /// </summary>
    [SerializeField]
    Generators generators;

    /// <summary>
    /// コントローラクラス　[Inspectorから設定]
    /// </summary>
    [SerializeField]
    Controllers controllers;


    /// <summary>
    /// 箱庭エフェクト表示オブジェクト
    /// </summary>
    GameObject effectView;

    /// <summary>
    /// ゲームマネージャクラス
    /// </summary>
    GameManager gameManager;

    /// <summary>
    /// 現在のエリアID
    /// </summary>
    int currentAreaID;

    /// <summary>
    /// クリアしているステージID
    /// </summary>
    int currentStageID;

    /// <summary>
    /// エリアマップのクエストID
    /// </summary>
    int questID;

    /// <summary>
    /// マッププレゼントモーダルが表示中のときに立つフラグ
    /// </summary>
    private bool isShowingMapPresent = false;

    /// <summary>
    /// サムネイルオブジェクト
    /// </summary>
    GameObject thumbnailObj;

    /// <summary>
    /// キャラクターをタップしたとき、モーダルの出現場所を決めるために使う
    /// </summary>
    Transform canvasTF;

    /// <summary>
    /// イベントのステージ。イベントステージでないのならば 0
    /// このエリアマップにイベントステージが出現しているかどうかを知るのに使う
    /// </summary>
    private int eventStageId;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="dataList">クエストリスト</param>
    /// <param name="gameManager">ゲームマネージャクラス</param>
    /// <param name="novelList">ノベルリストクラス</param>
    /// <param name="areaId">エリアID</param>
    /// <param name="questID">クエストID</param>
    /// <param name="isPlayingNow">現在進行形でプレイしているマップかどうか</param>
    /// <param name="canvasTF">キャンバスのTransform</param>
    /// <returns></returns>
    public IEnumerator Init(QuestListResponseJSON.Result[] dataList, GameManager gameManager, NovelStageList novelList, int areaId, int questID, bool isPlayingNow, Transform canvasTF, AreaMapGenerator mapGenerator)
    {
        this.gameManager = gameManager;
        // This is an index into stageObjs that CreateThumbnail uses. It is the generator's
        // cleared-stage position, taken from the stage title modulo 15.
        this.currentStageID = mapGenerator.ClearedStageID;

        this.currentAreaID = areaId;
        this.canvasTF = canvasTF;

        this.questID = questID;

        // LoadStage compares this with each quest id to mark the event stage. It stays 0 when the
        // generator found no running event.
        this.eventStageId = mapGenerator.EventStageId;

        // 背景
        GameAssetBundleLoader<Texture2D> _backGroundLoader = this.CreateBackgroundLoader(mapGenerator);
        // Each load is awaited before the next one starts, so Init does not continue until the
        // asset is ready.
        yield return _backGroundLoader.Load();

        Texture2D _tex = _backGroundLoader.asset;
        // Builds a sprite that covers the whole texture, with its pivot at the bottom-left corner
        // (Vector2.zero), and assigns it to this page's Image.
        this.gameObject.GetComponent<Image>().sprite = Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), Vector2.zero);

        // A pooled page that is being reused still carries the effect from its previous area.
        // Destroying that effect first keeps a single effect on each page.
        if (this.effectView != null) {
            Destroy(this.effectView);
            this.effectView = null;
        }

        GameAssetBundleLoader<GameObject> _effectLoader = this.CreateMapEffectLoader(mapGenerator);
        yield return _effectLoader.Load();

        var _effectViewObj = GameObject.Instantiate(_effectLoader.asset);
        _effectViewObj.transform.SetParent(transform, false);
        _effectViewObj.transform.localPosition = Vector3.zero;

        var _effectMesh = _effectViewObj.GetComponent<MeshRenderer>();
        // A sorting order of 31 draws the effect mesh above renderers with a lower order on the
        // same sorting layer.
        _effectMesh.sortingOrder = 31;

        this.effectView = _effectViewObj;

        // キャラクター
        GameAssetBundleLoader<Texture2D> _characterLoader = this.CreateCharacterLoader(mapGenerator);
        yield return _characterLoader.Load();

        Texture2D _cTex = _characterLoader.asset;
        Sprite mapCharacter = Sprite.Create(_cTex, new Rect(0, 0, _cTex.width, _cTex.height), Vector2.zero);

        // Passing true shows the character at once, resized to the texture's native size.
        this.controllers.areaMapCharaController.SetCharacter(mapCharacter, true);

        // アイコン
        this.generators.scenarioIconGenerator.Init(gameManager);
        // Both generators must be initialized before LoadStage, because LoadStage calls their
        // CreateIcon methods.
        this.generators.presentIconGenerator.Init(gameManager);

        this.LoadStage(dataList, novelList, mapGenerator.MapType);

        if (isPlayingNow)
        {
            // Only the area that holds the latest cleared stage gets a thumbnail. currentStageID
            // must therefore be a valid index into stageObjs.
            this.thumbnailObj = CreateThumbnail(currentStageID);
        }
    }

    /// <summary>
    /// エリアマップ破棄
    /// </summary>
    public void Delete()
    {
        // Renames the page by area parity; for example, area 5 becomes pool[type_1]. This matches
        // the key the generator uses to pool the page.
        this.name = "pool[type_" + (this.currentAreaID % 2) + "]";   // プール作成ぶん
        this.gameObject.SetActive(false);

        for (var i = 0; i < this.stageObjs.Length; i++)
        {
            this.stageObjs[i].GetComponent<Stage>().Delete();
        }

        this.generators.scenarioIconGenerator.Delete();
        this.generators.presentIconGenerator.Delete();

        Destroy(thumbnailObj);
    }

    /// <summary>
    /// 背景画像ロード用ローダー作成
    /// </summary>
    /// <returns>ローダー</returns>
    GameAssetBundleLoader<Texture2D> CreateBackgroundLoader(AreaMapGenerator mapGenerator)
    {
        // Non-challenge maps load assets for each area. Challenge maps share two asset sets chosen
        // by area parity, so area 3 loads set 1 and area 4 loads set 0.
        switch(mapGenerator.MapType)
        {
        default:
            return gameManager.assetBundle.AreaMapBackGround(currentAreaID);
        case AreaMapType.Challenge:
            return gameManager.assetBundle.ChallengeMapBackGround(currentAreaID % 2);
        }
    }

    /// <summary>
    /// 箱庭エフェクトロード用ローダー作成
    /// </summary>
    /// <returns>ローダー</returns>
    GameAssetBundleLoader<GameObject> CreateMapEffectLoader(AreaMapGenerator mapGenerator)
    {
        // Chooses the effect asset with the same parity rule as the background loader.
        switch(mapGenerator.MapType)
        {
        default:
            return gameManager.assetBundle.AreaMapEffect(currentAreaID);
        case AreaMapType.Challenge:
            return gameManager.assetBundle.ChallengeMapEffect(currentAreaID % 2);
        }
    }

    /// <summary>
    /// キャラクターロード用ローダー作成
    /// </summary>
    /// <returns>ローダー</returns>
    GameAssetBundleLoader<Texture2D> CreateCharacterLoader(AreaMapGenerator mapGenerator)
    {
        // Chooses the character asset with the same parity rule as the background loader.
        switch(mapGenerator.MapType)
        {
        default:
            return gameManager.assetBundle.AreaMapCharacter(currentAreaID);
        case AreaMapType.Challenge:
            return gameManager.assetBundle.ChallengeMapCharacter(currentAreaID % 2);
        }
    }

    /// <summary>
    /// ステージデータロード
    /// </summary>
    /// <param name="dataList">ステージのデータリスト</param>
    ///  <param name="novelList">シナリオが開放されるためのリスト</param>
    void LoadStage(QuestListResponseJSON.Result[] dataList, NovelStageList novelList, AreaMapType mapType)
    {
        // Removes any Image component from the stage objects before each Stage is initialized.
        foreach (var _obj in this.stageObjs)
        {
            if (_obj.GetComponent<Image>())
            {
                Destroy(_obj.GetComponent<Image>());
            }
        }

        var _data = new QuestListResponseJSON.Result();
        var _anchoredPosition = new Vector2(0, 0);

        for (var i = 0; i < this.stageObjs.Length; i++)
        {
            // When there are fewer quests than stage objects, only the first unused object is
            // renamed stage_empty and the loop stops. For example, 12 quests on 15 objects marks
            // index 12 and leaves 13 and 14 untouched.
            if (i > dataList.Length - 1)
            {
                this.stageObjs[i].name = "stage_empty";
                break;
            }

            _data = dataList[i];
            _anchoredPosition = this.stageObjs[i].GetComponent<RectTransform>().anchoredPosition;

            // Passes the quest, whether the previous quest is cleared, and whether this quest's id
            // equals the event stage id.
            this.stageObjs[i].GetComponent<Stage>().Init(_data, this.CanPlayPuzzle(dataList, i), this.eventStageId == dataList[i].id, mapType);

            if (_data.status != null)
            {
                // The scenario number is the position of the quest id in the novel list, or -1
                // when the id is not in the list.
                var _scenarioId = Array.IndexOf(novelList.StageIdList, _data.id);
                // A quest with a null status has no progress and gets no scenario icon. An icon
                // also needs a list match and clear_flag 1.
                if (_scenarioId >= 0 && _data.status.clear_flag == 1)  // シナリオが開放されているとき
                {
                    this.generators.scenarioIconGenerator.CreateIcon(_anchoredPosition, _scenarioId);
                }
            }

            // A non-empty reward array adds a present icon at the stage's anchored position. This
            // line reads reward.Length directly.
            if(_data.reward.Length > 0)     //プレゼント
            {
                this.generators.presentIconGenerator.CreateIcon(_anchoredPosition);
            }
        }
    }

    /// <summary>
    /// サムネイル生成
    /// </summary>
    /// <param name="currentStageID">最後にパズルをプレイしたパズルID</param>
    GameObject CreateThumbnail(int currentStageID)
    {
        var _anchoredPosition = this.stageObjs[currentStageID].GetComponent<RectTransform>().anchoredPosition;

        Debug.Log("[AreaMap] CreateThumbnail::currentStageID = " + currentStageID);

        var _thumbnailObj = GameObject.Instantiate(this.thumbnailPrefab);
        _thumbnailObj.transform.SetParent(this.thumbnailTransform, false);
        // The thumbnail controller receives the stage position, all stage objects and the game
        // data.
        _thumbnailObj.GetComponent<ThumbnailController>().Init(_anchoredPosition, this.stageObjs, gameManager.data);

        return _thumbnailObj;
    }

    /// <summary>
    /// パズルに挑戦できるかどうか
    /// </summary>
    /// <param name="dataList">クエストリスト</param>
    /// <param name="index">ステージが先頭から数えて何番目か</param>
    /// <returns>挑戦できる場合、true</returns>
    bool CanPlayPuzzle(QuestListResponseJSON.Result[] dataList, int index)
    {
        // The first stage on each page is always playable. A later stage is playable when the
        // previous quest has a status with a nonzero clear_flag; for example, index 3 checks only
        // dataList[2].
        if (index == 0)
        {
            return true;
        }

        if (dataList[index - 1].status == null)
        {
            return false;
        }

        if (dataList[index - 1].status.clear_flag == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// エリアマップの種類ID
    /// </summary>
    /// <returns>種類ID</returns>
    public int GetStageTypeID()
    {
        // Returns 0 for even area IDs and 1 for odd ones. The generator uses this value as the
        // pool key.
        return (this.currentAreaID % 2);
    }

    /// <summary>
    /// 一番最初のステージオブジェクトを取得
    /// </summary>
    /// <returns></returns>
    public GameObject GetFirstStage()
    {
        // Reads index 0 directly, so stageObjs must not be empty.
        return this.stageObjs[0];
    }

    /// <summary>
    /// （エリアマップ切り替え用）卯月ちゃんクリック不可能にしてクリック
    /// </summary>
    public void OnCharacterClick()
    {
        // Runs the modal sequence as a coroutine so the button handler can return at once.
        StartCoroutine(CharacterClickInternal());
    }

    /// <summary>
    /// （エリアマップ切り替え用）卯月ちゃんクリックインターナル
    /// </summary>
    /// <returns></returns>
    public IEnumerator CharacterClickInternal()
    {
        // 卯月ちゃんをタップしてマッププレゼントモーダルが表示中だったら再度タップできないように
        if (this.isShowingMapPresent)
        {
            yield break;
        }

        // The flag is set before the modal is created and cleared only after Open finishes, which
        // ignores repeated taps in the meantime.
        this.isShowingMapPresent = true;

        // questID is the area's quest id that the generator passed to Init.
        var _mapPresentModal = GameObject.Instantiate(this.mapPresentModalPrefab).GetComponent<MapPresentModal>().Init(this.questID, gameManager);
        yield return _mapPresentModal.Open(canvasTF);

        this.isShowingMapPresent = false;
    }
}
