/*
 * Runs one puzzle stage from start to result. Enter asks the server to start the stage, except in
 * autoPlay or when stageId is 0 or less. It then builds the event manager, score, limit, grid,
 * mission and task manager in dependency order and leaves the scene paused. Show plays the
 * optional tutorial and the mission modal, queues the bonus for the chosen boosts, and unpauses.
 * Loop advances the board each frame and, once no task is playing, chooses the clear, continue or
 * failed path. Modal coroutines pause the game while they are open. isGiveup decides whether Exit
 * reports the stage as abandoned.
 */
using UnityEngine;
using System.Collections;

public class PuzzleScene : IGameScene
{
    [SerializeField]
    private PuzzleGrid grid;
    [SerializeField]
    private PuzzleSoundManager sound;
    [SerializeField]
    private PuzzleEffectManager effectManager;
    [SerializeField]
    private PuzzleHeader header;
    [SerializeField]
    private PuzzleFooter footer;

    [Header("Prefab")]
    [SerializeField]
    private Canvas modalCanvas;
    [SerializeField]
    private GameObject missionModalPrefab;
    [SerializeField]
    private GameObject buyBoostModalPrefab;
    [SerializeField]
    private GameObject pauseModalPrefab;
    [SerializeField]
    private GameObject continueModalPrefab;
    [SerializeField]
    private GameObject clearModalPrefab;
    [SerializeField]
    private GameObject failedModalPrefab;
    [SerializeField]
    private GameObject reviewModalPrefab;
    [SerializeField]
    private GameObject tutorialManager;

    private Parameter parameter = null;

    private PuzzleEventManager eventManager = null;
    private PuzzleTaskManager taskManager = null;

    private PuzzleController controller = null;
    private PuzzleHintProvider hintProvider = null;

    private PuzzleScore score = null;
    private IPuzzleLimit limit = null;
    private IPuzzleMission mission = null;
    private PuzzleBoost boost = null;

    /// <summary>
    /// Continue state set from the play response and updated by each paid continue. continueBoosts
    /// holds the per-slot rewards for the next continue, in the broom, circle, powder slot order
    /// that Show also uses.
    /// </summary>
    private int continueCount = 0;
    private bool continuableByWatchingVideo = false;
    private int continueCost = 0;
    private int[] continueBoosts = null;

    /// <summary>
    /// isPaused stops board updates. isGiveup stays true unless a result modal runs. isClear keeps
    /// the pause modal from opening once the finishing bonus has started.
    /// </summary>
    private bool isPaused = false;
    private bool isGiveup = false;
    private bool isClear = false;

    private AudioSource bgm = null;

    public class Parameter : IGameSceneParameter
    {
        public int stageId;
        public int areaId;
        public string stageName;
        public bool isClear;
        public PuzzleJSON json;
        public int[] boosts;
        [System.Obsolete]
        public int continuePrice;
        public int eventId;
        public bool autoPlay;
        public AreaMapType mapType;
    }

    public override IEnumerator Enter(IGameSceneParameter parameter)
    {
        this.parameter = parameter as PuzzleScene.Parameter;

        // Only a live stage is sent to the server. autoPlay runs and stages with an id of 0 or
        // less skip the request, analytics and notification below.
        if (!this.parameter.autoPlay && this.parameter.stageId > 0)
        {
            GameAPIRequest<UserQuestPlayResponseJSON> playRequest = gameManager.api.Post(new UserQuestPlayRequestJSON(this.parameter.stageId, this.parameter.boosts));
            yield return playRequest.Send();

            this.parameter.boosts = playRequest.result.response.items;
            continueCount = 1;
            continuableByWatchingVideo = true;
            // If the response lists no continue cost, the cost is 0, so continuing is left to the
            // video path alone.
            continueCost = playRequest.result.response.continue_cost.Length > 0 ? playRequest.result.response.continue_cost[0].cost_count : 0;
            continueBoosts = new int[] { 0, 0, 0 };
            // goods_id 1, 2 and 3 fill slots 0, 1 and 2. Any other id is ignored and its slot
            // stays 0.
            foreach (UserQuestPlayResponseJSON.Reward reward in playRequest.result.response.rewards)
            {
                switch (reward.goods_id)
                {
                    case 1:
                        continueBoosts[0] = reward.give_count;
                        break;
                    case 2:
                        continueBoosts[1] = reward.give_count;
                        break;
                    case 3:
                        continueBoosts[2] = reward.give_count;
                        break;
                }
            }

            for (int i = 0; i < this.parameter.boosts.Length; i++)
            {
                gameManager.analytics.TrackBoostItemEvent(this.parameter.boosts[i]);
            }

            gameManager.analytics.TrackPuzzlePlayEvent(this.parameter.stageName);

            // 体力が回復するまでの時間をローカルプッシュ通知する
            if (this.parameter.stageId != 2)
            {
                // 体力がカンストしない場合のみ
                int maxHeart = 5;
                // With maxHeart at 5, a heart count of 5 schedules the notice (4 < 5), while 6
                // does not.
                if (gameManager.data.heart - 1 < maxHeart)
                {
                    gameManager.notification.ScheduleHeartRecovery(gameManager.data.heart, "体力回復", "ハートがMAXになったよ♪", string.Empty);
                }
            }
        }

        // Built in dependency order. The event manager comes first because every other part takes
        // it. The limit is created before grid.Init because the feather regulator needs it. The
        // score and an initialised grid come before the mission. The hint provider and mission
        // come before the task manager, which the controller needs.
        this.eventManager = new PuzzleEventManager();
        this.hintProvider = new PuzzleHintProvider(eventManager, grid, this.parameter.autoPlay);
        this.score = new PuzzleScore(eventManager, this.parameter.json);
        this.limit = PuzzleLimitFactory.Create(eventManager, this.parameter.json);

        grid.Init(eventManager, sound, this.parameter.json, new PuzzleFeatherRegulator(grid, limit, this.parameter.json));
        effectManager.Init(eventManager);
        this.mission = PuzzleMissionFactory.Create(eventManager, grid, this.parameter.json, this.score);

        this.boost = new PuzzleBoost(gameManager, eventManager);

        this.taskManager = new PuzzleTaskManager(eventManager, grid, effectManager, sound, hintProvider, this.mission);
        this.controller = new PuzzleController(eventManager, this.taskManager);

        if (!this.parameter.autoPlay && this.parameter.stageId > 0)
        {
            yield return this.boost.Refresh();
        }

        this.header.Init(eventManager, score, this.limit, this.mission);
        // The last argument is true for offline play, which covers autoPlay or a stageId of 0 or
        // less.
        this.footer.Init(gameManager, eventManager, this, boost, !(!this.parameter.autoPlay && this.parameter.stageId > 0));

        // The scene stays paused until Show finishes. isGiveup starts true, so leaving before any
        // result reaches Exit's giveup request.
        this.isPaused = true;
        this.isGiveup = true;
        this.isClear = false;
        this.bgm = GetComponent<AudioSource>();

        if (this.parameter.autoPlay)
        {
            PuzzleAILogger.instance.Start(eventManager, score, this.limit);
        }

        this.taskManager.Adjust();

        System.GC.Collect();
    }

    public override IEnumerator Show()
    {
        //チュートリアル実行
        if (gameManager.saveData.TutorialPuzzle == 0)
        {
            GameObject go = Instantiate(tutorialManager);
            var manager = go.GetComponent<TutorialManager>();
            yield return manager.Init(4, gameManager, null);
        }
        yield return Instantiate(missionModalPrefab).GetComponent<PuzzleMissionModal>().Open(modalCanvas.transform, gameManager, parameter.json);

        int broomCount = 0;
        int circleCount = 0;
        int powderCount = 0;
        // Each boost id counts at most once: a repeated id still gives a count of 1, and ids other
        // than 1 to 3 give nothing.
        for (int i = 0; i < parameter.boosts.Length; i++)
        {
            switch (parameter.boosts[i])
            {
                case 1:
                    broomCount = 1;
                    break;

                case 2:
                    circleCount = 1;
                    break;

                case 3:
                    powderCount = 1;
                    break;
            }
        }
        this.taskManager.Add(new BoostBonusTask(broomCount, circleCount, powderCount));

        this.isPaused = false;
    }

    public override void Loop()
    {
        // The effects and header keep animating while the scene is paused, but the board, limit,
        // hints and tasks freeze.
        effectManager.Loop();
        header.Loop();

        if (isPaused)
        {
            return;
        }
        hintProvider.Loop();

        limit.Loop();
        grid.Loop();
        taskManager.Loop();

        // The outcome is judged only when no task is running, so cascades and bonuses finish
        // before clear or fail is decided.
        if (taskManager.isPlaying)
        {
            return;
        }

        if (mission.isComplete)
        {
            // When time or moves remain, or crystals are still on the board, LastBonusTask spends
            // them first. It receives the old isClear, which is false the first time, before the
            // flag is set.
            if (!limit.isOver || grid.ContainsCrystal())
            {
                header.PlayClearKitty();
                footer.interactable = false;
                bgm.volume = 0.4f;
                taskManager.Add(new LastBonusTask(limit, isClear));
                isClear = true;
            }
            else
            {
                // ShowClearModal sets isPaused before its first yield, so the next Loop returns
                // early and the modal is not started again.
                StartCoroutine(ShowClearModal());
            }
        }
        else if (limit.isOver)
        {
            if (mission.isClear)
            {
                if (grid.ContainsCrystal())
                {
                    header.PlayClearKitty();
                    footer.interactable = false;
                    bgm.volume = 0.4f;
                    taskManager.Add(new LastBonusTask(limit, isClear));
                    isClear = true;
                }
                else
                {
                    StartCoroutine(ShowClearModal());
                }
            }
            else
            {
                // A continue is offered while a video continue is still available or a paid
                // continue has a cost. Otherwise the stage fails.
                if (continuableByWatchingVideo || continueCost > 0)
                {
                    StartCoroutine(ShowContinueModal());
                }
                else
                {
                    StartCoroutine(ShowFailedModal());
                }
            }
        }
        else if (!hintProvider.hasHint)
        {
            if (mission.isClear)
            {
                StartCoroutine(ShowClearModal());
            }
            else
            {
                StartCoroutine(ShowFailedModal());
            }
        }
    }

    public override IEnumerator Exit()
    {
        this.controller.Dispose();

        // Skipped once either result modal has run, because both set isGiveup to false.
        if (isGiveup)
        {
            GameAPIRequest<UserQuestPlayGiveupResponseJSON> request = gameManager.api.Post(new UserQuestPlayGiveupRequestJSON(parameter.stageId));
            yield return request.Send();
        }
    }

    /// <summary>
    /// A null json means a video continue. Any json means a paid continue whose response sets the
    /// price and rewards for the next one.
    /// </summary>
    public void ApplyContinueBonus(UserQuestPlayContinueResponseJSON json = null)
    {
        // The limit gets 5 extra and the current rewards are granted first. The reward values are
        // copied into BoostBonusTask's arguments, so the clear and refill below affect only the
        // next continue.
        limit.AddExtraBonus(5f);
        gameManager.analytics.TrackContinueEvent(parameter.stageName);
        taskManager.Add(new BoostBonusTask(continueBoosts[0], continueBoosts[1], continueBoosts[2]));
        if (json != null)
        {
            continueCount++;
            continueCost = json.response.continue_cost.Length > 0 ? json.response.continue_cost[0].cost_count : 0;
            // Rewards from earlier continues are cleared so a slot missing from this response goes
            // back to 0.
            System.Array.Clear(continueBoosts, 0, 3);
            foreach (UserQuestPlayContinueResponseJSON.Reward reward in json.response.rewards)
            {
                switch (reward.goods_id)
                {
                    case 1:
                        continueBoosts[0] = reward.give_count;
                        break;
                    case 2:
                        continueBoosts[1] = reward.give_count;
                        break;
                    case 3:
                        continueBoosts[2] = reward.give_count;
                        break;
                }
            }
        }
        else
        {
            continuableByWatchingVideo = false;
        }
    }

    public void CancelContinueBonus()
    {
        // Clearing both flags makes the next limit-over check take the failed path.
        continuableByWatchingVideo = false;
        continueCost = 0;
    }

    public void ShowPauseModal()
    {
        // Ignored while another modal already pauses the game or after the finishing bonus has
        // started.
        if (isPaused || isClear)
        {
            return;
        }

        StartCoroutine(ShowPauseModalInternal());
    }

    private IEnumerator ShowPauseModalInternal()
    {
        isPaused = true;
        // The scene stays paused until the pause modal's coroutine finishes.
        yield return Instantiate(pauseModalPrefab).GetComponent<PuzzlePauseModal>().Open(modalCanvas.transform, gameManager, parameter.mapType, parameter.stageId, parameter.areaId, parameter.stageName, parameter.json, mission);
        isPaused = false;
    }

    public void ShowBuyBoostModal(int boostId)
    {
        StartCoroutine(ShowBuyBoostModalInternal(boostId));
    }

    private IEnumerator ShowBuyBoostModalInternal(int boostId)
    {
        isPaused = true;
        yield return Instantiate(buyBoostModalPrefab).GetComponent<PuzzleBuyBoostModal>().Open(modalCanvas.transform, gameManager, boost, boostId);
        isPaused = false;
    }

    private IEnumerator ShowContinueModal()
    {
        isPaused = true;
        // The scene itself is passed in, which gives the modal access to ApplyContinueBonus and
        // CancelContinueBonus.
        yield return Instantiate(continueModalPrefab).GetComponent<PuzzleContinueModal>().Open(modalCanvas.transform, gameManager, this, parameter.stageId, continueCount, continuableByWatchingVideo, continueCost, continueBoosts, limit);
        isPaused = false;
    }

    private IEnumerator ShowClearModal()
    {
        isPaused = true;
        isGiveup = false;

        if (parameter.autoPlay)
        {
            PuzzleAILogger.instance.Stop();
            gameManager.scene.ChangeScene(GameSceneName.PuzzleAI, null);
            yield break;
        }

        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(modalCanvas.transform, false);

        // The second argument is 1 here for a clear and 0 in ShowFailedModal for a failure. The
        // loading modal covers the wait for the response.
        GameAPIRequest<UserQuestPlayResultResponseJSON> request = gameManager.api.Post(new UserQuestPlayResultRequestJSON(parameter.stageId, 1, score.value, parameter.eventId));
        yield return request.Send();

        loading.Close();

        // ステージ番号が14, 29(, 44...)の時のみ表示される
        if (System.Convert.ToInt32(parameter.stageName) % 15 == 14)
        {
            yield return Instantiate(reviewModalPrefab).GetComponent<ReviewModal>().Init(gameManager).Open(modalCanvas.transform);
        }

        // request.result from the result call is passed to the clear modal, along with whether
        // this play was part of an event.
        yield return Instantiate(clearModalPrefab).GetComponent<PuzzleClearModal>().Open(modalCanvas.transform, gameManager, score, parameter.mapType, parameter.stageId, parameter.areaId, parameter.stageName, parameter.isClear, request.result, parameter.eventId > 0);
    }

    private IEnumerator ShowFailedModal()
    {
        isPaused = true;
        isGiveup = false;

        // The music stops at once, before the result request. On a clear it is only lowered when
        // the finishing bonus starts.
        bgm.Stop();

        if (parameter.autoPlay)
        {
            PuzzleAILogger.instance.Stop();
            gameManager.scene.ChangeScene(GameSceneName.PuzzleAI, null);
            yield break;
        }

        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(modalCanvas.transform, false);

        GameAPIRequest<UserQuestPlayResultResponseJSON> request = gameManager.api.Post(new UserQuestPlayResultRequestJSON(parameter.stageId, 0, score.value, parameter.eventId));
        yield return request.Send();

        loading.Close();

        header.PlayFailKitty();

        yield return Instantiate(failedModalPrefab).GetComponent<PuzzleFailedModal>().Open(modalCanvas.transform, gameManager, parameter.stageId, parameter.areaId, parameter.mapType);
    }

    /// <summary>
    /// Called for both pause and resume. Either way it tries to open the pause modal, subject to
    /// ShowPauseModal's checks.
    /// </summary>
    void OnApplicationPause(bool status)
    {
        ShowPauseModal();
    }
}
