/*
 * Shows the puzzle-failed choice. Open stores the stage, area and map type; retry and back both
 * return to AreaMap with those values, differing only in the final flag passed to
 * CreateReturnOption.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleFailedModal : IModal 
{
    [Header("Localization")]
    [SerializeField] private Text messageText = null;
    [SerializeField] private Text retryButtonText = null;
    [SerializeField] private Text backButtonText = null;

    private GameManager gameManager;
    private int stageId;
    private int areaId;
    private AreaMapType mapType;

    public IEnumerator Open(Transform parent, GameManager gameManager, int stageId, int areaId, AreaMapType mapType)
    {
        transform.SetParent(parent, false);

        this.gameManager = gameManager;
        this.stageId = stageId;  
        this.areaId = areaId;
        this.mapType = mapType;

        // Open keeps running while isOpening is true, so a caller that yields on it is held until
        // then.
        yield return Show();
        yield return new WaitWhile(()=>isOpening);
    }

    public void OnClickRetryButton()
    {
        gameManager.scene.ChangeScene(GameSceneName.AreaMap, AreaMapScene.Parameter.CreateReturnOption(mapType, stageId, areaId, true));       
    }

    public void OnClickBackButton()
    {
        // Same return option as confirming a give-up in PuzzleGiveupModal.
        gameManager.scene.ChangeScene(GameSceneName.AreaMap, AreaMapScene.Parameter.CreateReturnOption(mapType, stageId, areaId, false));        
    }
}
