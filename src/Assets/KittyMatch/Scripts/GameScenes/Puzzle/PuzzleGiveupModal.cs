/*
 * Asks whether to give up the stage. OK opens a second confirm and, only if it is accepted,
 * returns to AreaMap with the stored stage, area and map type; cancel hides this modal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleGiveupModal : IModal 
{
    [Header("Text")]
    [SerializeField] private Text reallyGiveup = null;
    [SerializeField] private Text message = null;
    [SerializeField] private Text cancelBtn = null;
    [SerializeField] private Text okBtn = null;
    [SerializeField] private GameObject messageBackground = null;

    private GameManager gameManager;
    private Transform parent;
    private int stageId;
    private int areaId;
    private AreaMapType mapType;

    public IEnumerator Open(Transform parent, GameManager gameManager, int stageId, int areaId, AreaMapType mapType)
    {
        this.gameManager = gameManager;
        this.parent = parent;
        this.stageId = stageId;
        this.areaId = areaId;
        this.mapType = mapType;

        transform.SetParent(parent, false);
        // The message background is hidden only for stage 2.
        messageBackground.SetActive(stageId != 2);
        yield return Show();
        yield return new WaitWhile(()=>isOpening);
    }

    public void OnClickOKButton()
    {
        StartCoroutine(OnClickOKButtonInternal());
    }

    private IEnumerator OnClickOKButtonInternal()
    {
        var confirm = gameManager.modal.CreateConfirm();
        // parent was stored by Open, which must run first.
        yield return confirm.OpenWithRawText(parent, "本当にギブアップしますか？");

        // Declining the confirm leaves this modal open for another choice.
        if( confirm.isOK )
        {
            // The false flag matches PuzzleFailedModal's back button.
            gameManager.scene.ChangeScene(GameSceneName.AreaMap, AreaMapScene.Parameter.CreateReturnOption(mapType, stageId, areaId, false));        
        }
    }

    public void OnClickCancelButton()
    {
        StartCoroutine( Hide(true));
    }
}
