/*
 * Pause screen showing the stage label, the target description and a target view built with the
 * live mission. Resume hides it, and give up opens PuzzleGiveupModal on top with the stored stage,
 * area and map type.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PuzzlePauseModal : IModal 
{
    [SerializeField] private Text stageLabel = null;

    [SerializeField] private Text targetText = null;
    [SerializeField] private ConditionTargetController targetController = null;

    [Header("Modal")]
    [SerializeField] private GameObject giveupModalPrefab = null;

    private Transform parent;
    private GameManager gameManager;
    private int stageId;
    private int areaId;
    private AreaMapType mapType;

    public IEnumerator Open(Transform parent, GameManager gameManager, AreaMapType mapType, int stageId, int areaId, string stageName, PuzzleJSON json, IPuzzleMission mission)
    {
        this.parent = parent;
        this.gameManager = gameManager;
        // Stored for the giveup modal, so Open must run before OnClickGiveupButton.
        this.stageId = stageId;
        this.areaId = areaId;
        this.mapType = mapType;

        transform.SetParent(parent, false);
        stageLabel.text = "STAGE " + stageName;
        gameManager.text.SetText(targetText, "QUEST_DESCRIPTION_" + json.target, 24);
        // Unlike PuzzleMissionModal, this passes the current mission to the target view.
        targetController.Init( json, mission );

        yield return Show();
        yield return new WaitWhile(()=>isOpening);
    }

    public void OnClickResumeButton()
    {
        StartCoroutine(Hide(true));
    }

    public void OnClickGiveupButton()
    {
        StartCoroutine(OnClickGiveupButtonInternal());
    }

    private IEnumerator OnClickGiveupButtonInternal()
    {       
        // This modal is not hidden here; it stays under the giveup modal, whose cancel leads back
        // to it.
        yield return Instantiate(giveupModalPrefab).GetComponent<PuzzleGiveupModal>().Open(parent, gameManager, stageId, areaId, mapType);
    }
}
