/*
 * Loads one stage's puzzle JSON over HTTP and starts the Puzzle scene with it in autoplay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class PuzzleAIScene : IGameScene 
{
    [SerializeField]
    private int stageId = 0;

    private PuzzleJSON json;

    public override IEnumerator Enter(IGameSceneParameter parameter)
    {
        using (UnityWebRequest www = UnityWebRequest.Get("https://static.puzzle-assets.example/dev/quest/puzzle_" + stageId + ".json"))
        {
            yield return www.Send();
            // A status of 400 or above also counts as failure; then only a log line is written and
            // no scene change happens.
            if (www.isError || www.responseCode >= 400)
            {
                Debug.Log("ERROR : puzzle_" + stageId + " - " + www.error);
                yield break;
            }
            json = JsonUtility.FromJson<PuzzleJSON>( www.downloadHandler.text );
        }

        var args = new PuzzleScene.Parameter();
        args.stageId = stageId;
        args.stageName = " stageId=" + stageId;
        args.isClear = true;
        args.json = json;
        // No boosts, a free continue, no event, and the stage counted as cleared.
        args.boosts = new int[0];
        args.continuePrice = 0;
        args.eventId = 0;
        args.autoPlay = true;
        gameManager.scene.ChangeScene( GameSceneName.Puzzle, args );     
    }   
}
