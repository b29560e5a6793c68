/*
 * Presents an event's detail image and decides whether the player may jump to its quest. Open
 * downloads the event image by event id, shows the don't-show-today toggle only when asked, and
 * during an event fetches the user's head of stage to decide whether the start button appears;
 * outside the event the button is hidden. Both buttons record today's date when the toggle is on.
 * Start either asks the current area map scene to open the stage detail or changes scene to the
 * area map for that quest. Open returns only once the modal stops opening.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EventDetailModal : IModal
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private GameObject dontShowTodayObject;
    [SerializeField]
    private Toggle dontShowTodayToggle;
    [SerializeField]
    private GameObject startButtonObject;

    private GameManager gameManager;
    private EventDetailResponseJSON.Event json;
    private AreaMapScene areaMapScene;

    public IEnumerator Open(Transform parent, GameManager gameManager, EventDetailResponseJSON.Event json, bool duringEvent, bool checkDontShowToday, AreaMapScene areaMapScene)
    {
        this.json = json;
        this.gameManager = gameManager;
        this.areaMapScene = areaMapScene;
        var loading = gameManager.modal.CreateLoading();
        loading.Open(parent, false);
        var imageRequest = new WebRequestUtil.TextureRequest(Config.MediaURLWithHost + "/images/event/event_" + json.id + ".png");
        yield return imageRequest.Send();
        this.image.sprite = imageRequest.sprite;
        this.image.SetNativeSize();
        dontShowTodayObject.SetActive(checkDontShowToday);

        if (duringEvent)
        {
            // イベント期間中はUser.get叩いてreached_stageをチェック
            UserGetRequestJSON requestJson = new UserGetRequestJSON();
            // The flag is true for story quests and false for challenge quests, as split by
            // GetAreaMapType, so the stage it returns is compared against a quest of the same map
            // type.
            requestJson.ChangeHeadOfStage(GetAreaMapType(json.quest_id) == AreaMapType.Story);
            var _userRequest = gameManager.api.Post(requestJson);
            yield return _userRequest.Send();
            int reachedStageId = _userRequest.result.response.head_of_stage.id;
            // Start is offered up to one stage past the reached one: with reachedStageId 12, quest
            // ids 13 and below show the button, 14 does not.
            startButtonObject.SetActive((json.quest_id <= (reachedStageId + 1)));
        }
        else
        {
            startButtonObject.SetActive(false);
        }

        loading.Close();
        this.transform.SetParent(parent, false);
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }

    public void OnClickCloseButton()
    {
        if (dontShowTodayToggle.isOn)
        {
            gameManager.saveData.EventDontShowToday = System.DateTime.Today.ToShortDateString();
        }

        StartCoroutine(Hide());
    }

    public void OnClickStartButton()
    {
        if (dontShowTodayToggle.isOn)
        {
            gameManager.saveData.EventDontShowToday = System.DateTime.Today.ToShortDateString();
        }

        // Opened from within the area map, the stage detail is shown in place; from any other
        // scene the area map is loaded with a return option built for this quest.
        if (areaMapScene != null)
        {
            StartCoroutine(areaMapScene.OpenStageDetailModal(json.quest_id));
        }
        else
        {
            gameManager.scene.ChangeScene(
                GameSceneName.AreaMap,
                AreaMapScene.Parameter.CreateReturnOption(GetAreaMapType(json.quest_id), json.quest_id, json.quest_id, true)
            );
        }
    }

    private AreaMapType GetAreaMapType(int questId)
    {
        // Ids at or above CHALLENGE_MAP_ID count as challenge quests; everything below, including
        // zero or negative ids, counts as story.
        if (questId >= AreaMapScene.CHALLENGE_MAP_ID)
        {
            return AreaMapType.Challenge;
        }

        return AreaMapType.Story;
    }
}
