/*
 * Shows the stage-clear result and routes onward. Open fills the stage label, score, stars and
 * present marker from its arguments, picks which buttons appear, then keeps running while
 * isOpening is true. The stage, area, map type, first-clear flag and server result it stores are
 * reused by the button handlers, so Open must run before them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleClearModal : IModal 
{
    [SerializeField] private Text stageIdText = null;
    [SerializeField] private Sprite starOnSprite = null;
    [SerializeField] private Image[] starImageList = null;
    [SerializeField] private Text scoreText = null;
    [SerializeField] private GameObject presentObj = null;
    [SerializeField] private GameObject okButtonObj = null;
    [SerializeField] private GameObject closeButtonObj = null;
    [SerializeField] private GameObject retryButtonObj = null;

    [Header("Localization")]
    [SerializeField] private Text stageText = null;
    [SerializeField] private Text presentGetText = null;
    [SerializeField] private Text okBtnText = null;
    [SerializeField] private Text closeBtnText = null;
    [SerializeField] private Text retryBtnText = null;

    private GameManager gameManager;
    private AreaMapType mapType;
    private int stageId;
    private int areaId;
    private bool isFirstClear;
    private UserQuestPlayResultResponseJSON json;

    public IEnumerator Open(Transform parent, GameManager gameManager, PuzzleScore score, AreaMapType mapType, int stageId, int areaId, string stageName, bool isClear, UserQuestPlayResultResponseJSON json, bool isEvent)
    {
        transform.SetParent(parent, false);

        this.gameManager = gameManager;
        this.mapType = mapType;
        this.stageId = stageId;  
        this.areaId = areaId;
        // A false isClear marks this as the first clear.
        this.isFirstClear = !isClear;
        this.json = json;

        stageIdText.text = "STAGE " + stageName;
        // Groups thousands, e.g. 12345 becomes "12,345".
        scoreText.text = score.value.ToString("#,0");
        if(json.response.reward.Length > 0) presentObj.SetActive(true);

        // Expects score.stars to be no larger than starImageList.Length, since each star indexes
        // one image.
        for(int i=0; i<score.stars; i++)
        {
            starImageList[i].sprite = starOnSprite;
        }

        // On a first clear of stage 2 only the OK button remains; otherwise OK is hidden and close
        // and retry stay.
        if( stageId == 2 && isFirstClear )
        {
            closeButtonObj.SetActive(false);
            retryButtonObj.SetActive(false);
        }
        else
        {
            okButtonObj.SetActive(false);
        }

        yield return Show();
        yield return new WaitWhile(()=>isOpening);
    }

    public void OnClickOKButton()
    {
        // Built with Story as the map type; the non-tutorial branch replaces it with the stored
        // map type before use.
        AreaMapScene.Parameter param = AreaMapScene.Parameter.CreateStageResult(AreaMapType.Story, stageId, areaId, isFirstClear, json, false);
        if(stageId == 2 && isFirstClear)
        {
            gameManager.scene.ChangeScene(GameSceneName.Tutorial, new TutorialScene.Parameter(false, param));
        }
        else
        {
            param.mapType = mapType;
            gameManager.scene.ChangeScene(GameSceneName.AreaMap, param); 
        }
    }

    public void OnClickRetryButton()
    {
        // Same stage result as the OK path but with the final flag set to true.
        gameManager.scene.ChangeScene(GameSceneName.AreaMap, AreaMapScene.Parameter.CreateStageResult(mapType, stageId, areaId, isFirstClear, json, true)); 
    }
}
