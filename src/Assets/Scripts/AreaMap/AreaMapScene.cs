/*
 * Runs the area map scene, either the story map or the challenge map. Enter stops the main BGM and
 * fetches the user data and the event list, in that order. It then initialises the controllers
 * from those responses, and the scroller must come after the map generator. Show then runs what
 * this visit needs: an optional tutorial, then the first-clear sequence (a scenario, reward modals
 * and the thumbnail move), then either the retry stage modal or the event modal. Loop ticks the
 * scroller and any thumbnail. The Change methods leave the scene behind a short loading modal.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AreaMapScene : IGameScene {

    public const int STORY_MAP_ID = 0;
    public const int CHALLENGE_MAP_ID = 100000;

    [SerializeField]
    private GameNovelManager novelManager;
    [SerializeField]
    private GameObject stageDetailModalPrefab;
    [SerializeField]
    private GameObject stageRewardGetModalPrefab;
    [SerializeField]
    private Transform canvasTF;
    [SerializeField]
    private Canvas[] areaMapCanvasList;
    [SerializeField]
    private AudioSource areaMapBGM;

    [Header("MainUI")]
    [SerializeField]
    private CommonHeader header;

    [Header("Controllers")]
    [SerializeField]
    private AreaMapGenerator mapGenerator;
    [SerializeField]
    private AreaMapScroller mapScroller;
    [SerializeField]
    private AreaMapButtonView buttonView;
    [SerializeField]
    private AreaMapFooter mapFooter;

    [Header("TutorialModals")]
    [SerializeField]
    private Transform tutorialParentTF;
    [SerializeField]
    private GameObject tutorialFormModalPrefab;
    [SerializeField]
    private GameObject puzzleTutorialModalPrefab;

    [Header("Event")]
    [SerializeField]
    private GameObject eventDetailModalPrefab;

    /// <summary>
    /// Options for this visit. Enter replaces a null or foreign parameter with defaults, so Show
    /// and the handlers can read it without null checks.
    /// </summary>
    private Parameter parameter = null;

    /// <summary>
    /// Found by the Thumbnail tag in Enter and left null when no such object exists; Loop checks
    /// this before ticking it.
    /// </summary>
    private ThumbnailController thumbnailController = null;

    /// <summary>
    /// Event list from the request in Enter. Show reuses it for the event modal, and every stage
    /// detail modal is given it.
    /// </summary>
    private EventDetailResponseJSON.Event[] eventData = null;

    /// <summary>
    /// By default the story map is shown and the event modal is allowed. Each factory sets only the
    /// fields its caller needs. Only CreateStageResult sets both isFirstClear and json, and Show
    /// reads them together.
    /// </summary>
    public class Parameter : IGameSceneParameter {
        public int lastPlayedQuestId;
        public int lastPlayedId;
        public bool isFirstClear;
        public UserQuestPlayResultResponseJSON json;

        public bool isTutorial;
        public bool isRetry;
        public bool isOpenModal;
        public AreaMapType mapType;

        public Parameter() {
            lastPlayedQuestId = 0;
            lastPlayedId = 0;
            isFirstClear = false;
            json = null;
            isTutorial = false;
            isRetry = false;
            isOpenModal = true;
            mapType = AreaMapType.Story;
        }

        public static Parameter CreateStageResult(AreaMapType mapType, int id, int questId, bool isFirstClear, UserQuestPlayResultResponseJSON json, bool isRetry) {
            return new Parameter()
            {
                lastPlayedId = id,
                lastPlayedQuestId = questId,
                isFirstClear = isFirstClear,
                json = json,
                isRetry = isRetry,
                mapType = mapType,
            };
        }

        /// <summary>
        /// isOpenModal defaults to false here, so switching maps through ChangeChallengeMap or
        /// ChangeStoryMap does not show the event modal again.
        /// </summary>
        public static Parameter CreateMapTypeOption(AreaMapType mapType, bool isOpenModal = false) {
            return new Parameter()
            {
                mapType = mapType,
                isOpenModal = isOpenModal,
            };
        }

        public static Parameter CreateTutorial(bool value) {
            return new Parameter()
            {
                isTutorial = value
            };
        }

        public static Parameter CreateReturnOption(AreaMapType mapType, int id, int questId, bool isRetry) {
            return new Parameter()
            {
                mapType = mapType,
                lastPlayedId = id,
                lastPlayedQuestId = questId,
                isRetry = isRetry,
            };
        }
    }

    public override IEnumerator Enter(IGameSceneParameter param) {
        parameter = param as Parameter;
        if (parameter == null) {
            parameter = new Parameter();
        }
        gameManager.audio.StopMainBGM();
        // Every map canvas renders through the current main camera, set before any UI is built.
        foreach (Canvas canvas in areaMapCanvasList) {
            canvas.worldCamera = Camera.main;
        }
        UserGetRequestJSON requestJson = new UserGetRequestJSON();
        requestJson.ChangeHeadOfStage(parameter.mapType == AreaMapType.Story);
        // The user response must be applied before the event request, because both buttonView and
        // mapGenerator below read from it.
        GameAPIRequest<UserGetResponseJSON> _userRequest = gameManager.api.Post(requestJson);
        yield return _userRequest.Send();
        gameManager.data.Apply(_userRequest.result);
        GameAPIRequest<EventDetailResponseJSON> _eventRequest = gameManager.api.Post(new EventDetailRequestJSON());
        yield return _eventRequest.Send();

        eventData = _eventRequest.result.response.event_list;

        novelManager.Init(gameManager, gameManager.saveData.language, gameManager.data.userName);
        yield return buttonView.Init(gameManager, _userRequest.result.response.number_of_unread, _eventRequest.result, this);
        yield return mapGenerator.Init(canvasTF, gameManager, _userRequest.result.response, parameter, eventData);
        header.Init(canvasTF, gameManager, buttonView);
        mapFooter.Init(parameter.mapType);
        // Must follow mapGenerator.Init, because the scroller copies the max, current and cleared
        // area IDs from the generator.
        mapScroller.Init(mapGenerator);

        if (GameObject.FindWithTag("Thumbnail")) {
            thumbnailController = GameObject.FindWithTag("Thumbnail").GetComponent<ThumbnailController>();
        }
        else {
            thumbnailController = null;
        }

        // After a first clear the thumbnail is only prepared here at the cleared stage; the move
        // itself happens later in Show.
        if (IsMoveThumbnail()) {
            thumbnailController.MoveNextInit(mapGenerator.ClearedStageID);
        }
    }

    /// <summary>
    /// The retry branch and the event-modal branch at the end never both run. The tutorial modal is
    /// opened without waiting, so the rest continues at once.
    /// </summary>
    public override IEnumerator Show() {
        if (parameter.isTutorial) {
            GameObject obj = Instantiate(tutorialFormModalPrefab);
            obj.GetComponent<TutorialFormModal>().Init(gameManager, mapGenerator.GetComponent<RectTransform>().anchoredPosition.y, mapGenerator.GetFirstStageObj()
            ).Open(canvasTF, tutorialParentTF);
        }

        if (IsMoveThumbnail()) {
            // A negative scenario id skips the novel.
            int novelId = mapGenerator.GetScenarioId(parameter.lastPlayedId);
            if(novelId >= 0) {
                yield return OnScenario(novelId);
            }
            // Reward modals open one at a time, each waiting for the previous one. This reads
            // parameter.json, which only CreateStageResult fills.
            foreach (UserQuestPlayResultResponseJSON.Reward rew in parameter.json.response.reward) {
                GetStageGiftModal stageGiftModal = Instantiate(stageRewardGetModalPrefab).GetComponent<GetStageGiftModal>();
                stageGiftModal.Init(gameManager);
                yield return stageGiftModal.Open(canvasTF, null, rew.goods_type_id, rew.goods_id, rew.give_count);
            }
            LoadingModal loading = gameManager.modal.CreateLoading();
            loading.Open(canvasTF, true);
            yield return thumbnailController.MoveNextStage(mapGenerator.ClearedStageID);
            // The change to my page is started in its own coroutine and waits 0.25 s, so this
            // coroutine still closes its loading modal and carries on.
            if(parameter.lastPlayedId == 2) {
                ChangeMyPageScene();
            }
            loading.Close();
        }

        if (parameter.isRetry) {
            yield return OpenStageDetailModal(parameter.lastPlayedId);
        }
        else if (parameter.isOpenModal && !parameter.isTutorial) {
            EventDetailResponseJSON.Event json = null;

            // Takes the first event whose start and end bracket the current local time; later
            // overlapping events are ignored.
            foreach (EventDetailResponseJSON.Event eventItem in eventData) {
                if (DateTime.Parse(eventItem.start_at) <= DateTime.Now && DateTime.Now <= DateTime.Parse(eventItem.end_at)) {
                    json = eventItem;
                    break;
                }
            }

            if (json != null) {
                DateTime lastCheckDayOfDontShowToday = DateTime.Parse(gameManager.saveData.EventDontShowToday);
                // A saved day of yesterday gives Days 1 and the modal shows. A saved day of today
                // gives 0 and it is skipped.
                if ((DateTime.Today - lastCheckDayOfDontShowToday).Days > 0) {

                    yield return Instantiate(eventDetailModalPrefab).GetComponent<EventDetailModal>().Open(canvasTF, gameManager, json, true, true, this);

                }
            }
        }
    }

    /// <summary>
    /// The scroller is ticked on every call; the thumbnail only when Enter found one.
    /// </summary>
    public override void Loop() {
        mapScroller.Loop();

        if (thumbnailController != null) {
            thumbnailController.Loop();
        }
    }

    /// <summary>
    /// Enter and Show both call this, so the Thumbnail object must still exist in Show for the move
    /// to play.
    /// </summary>
    private bool IsMoveThumbnail() {
        return parameter.isFirstClear && GameObject.FindWithTag("Thumbnail");
    }

    /// <summary>
    /// Silences the map music while the novel plays, then sets it to full volume rather than to any
    /// earlier level.
    /// </summary>
    public IEnumerator OnScenario(int novelId) {
        areaMapBGM.volume = 0;
        yield return novelManager.Play(novelId);
        areaMapBGM.volume = 1;
    }

    /// <summary>
    /// Opens the detail modal straight from list data. The modal's Open runs as a separate
    /// coroutine, so this returns at once.
    /// </summary>
    public void OnStageSelect(QuestListResponseJSON.Result data) {
        StageDetailModal stageDetailModal = Instantiate(stageDetailModalPrefab).GetComponent<StageDetailModal>();
        stageDetailModal.Init(gameManager, buttonView);
        StartCoroutine(stageDetailModal.Open(canvasTF, eventData, data.id, data.quest_id, data.title, data.play_cost, data.continue_cost, data.status.clear_flag, data.puzzle.json.url, parameter.mapType));
    }

    /// <summary>
    /// Used for retry. It fetches the stage by id behind a loading modal, then opens the same modal
    /// with the same fields as OnStageSelect. Because Open is started separately, Show only waits
    /// for the request, not for the modal to close.
    /// </summary>
    public IEnumerator OpenStageDetailModal(int stageId) {
        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(canvasTF, true);
        GameAPIRequest<QuestDetailResponseJSON> request = gameManager.api.Post(new QuestDetailRequestJSON(stageId));
        yield return request.Send();

        QuestDetailResponseJSON.Response data = request.result.response;

        loading.Close();

        StageDetailModal stageDetailModal = Instantiate(stageDetailModalPrefab).GetComponent<StageDetailModal>();
        stageDetailModal.Init(gameManager, buttonView);
        StartCoroutine(stageDetailModal.Open(canvasTF, eventData, data.id, data.quest_id, data.title, data.play_cost, data.continue_cost, data.status.clear_flag, data.puzzle.json.url, parameter.mapType));
    }

    private void ToSceneAfterSeconds(GameSceneName sceneName, IGameSceneParameter sceneParameter = null, float waitSeconds = 0.25f)
    {
        StartCoroutine(ToSceneAfterSecondsInternal(sceneName, sceneParameter, waitSeconds));
    }

    /// <summary>
    /// The loading modal covers the wait and the scene change request, then closes.
    /// </summary>
    private IEnumerator ToSceneAfterSecondsInternal(GameSceneName sceneName, IGameSceneParameter sceneParameter = null, float waitSeconds = 0.25f)
    {
        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(canvasTF, true);
        yield return new WaitForSeconds(waitSeconds);
        gameManager.scene.ChangeScene(sceneName, sceneParameter);
        loading.Close();
    }

    public void ChangePuzzleScene(int stageId)
    {
        ToSceneAfterSeconds(GameSceneName.Puzzle, new PuzzleScene.Parameter(), 0.25f);
    }

    public void ChangeMyPageScene() {
        ToSceneAfterSeconds(GameSceneName.Mypage, null, 0.25f);
    }

    public void ChangeChallengeMap() {
        ToSceneAfterSeconds(GameSceneName.AreaMap, Parameter.CreateMapTypeOption(AreaMapType.Challenge));
    }

    public void ChangeStoryMap() {
        ToSceneAfterSeconds(GameSceneName.AreaMap, Parameter.CreateMapTypeOption(AreaMapType.Story));
    }
}
