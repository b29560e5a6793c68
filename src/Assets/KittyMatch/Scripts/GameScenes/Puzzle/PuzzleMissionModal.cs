/*
 * Shows the stage's target before play. The description key is "QUEST_DESCRIPTION_" plus
 * json.target, the target view gets no mission, and OnClick hides the modal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleMissionModal : IModal 
{
    [SerializeField] private Text targetText = null;
    [SerializeField] private ConditionTargetController targetController = null;
    public IEnumerator Open(Transform parent, GameManager gameManager, PuzzleJSON json)
    {
        transform.SetParent(parent, false);
        gameManager.text.SetText(targetText, "QUEST_DESCRIPTION_" + json.target, 24);
        targetController.Init( json, null );
        yield return Show();
        yield return new WaitWhile(()=>isOpening);
    }

    public void OnClick()
    {
        StartCoroutine( Hide(true));
    }
}
