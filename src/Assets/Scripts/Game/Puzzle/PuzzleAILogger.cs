/*
 * Lazily created singleton that, between Start and Stop, counts onMove and onExplode events and
 * then logs them with the score, stars, limit and elapsed time.
 */
using UnityEngine;

/// <summary>
/// Logs how an auto-played stage (PuzzleAIScene) went: moves, crystals set off, score, stars and the limit left
/// </summary>
public class PuzzleAILogger
{
    private static PuzzleAILogger _instance;

    public static PuzzleAILogger instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PuzzleAILogger();
            }
            return _instance;
        }
    }

    private PuzzleEventManager eventManager;
    private PuzzleScore score;
    private IPuzzleLimit limit;

    private int moveCount;
    private int explodeCount;
    private float startTime;

    private bool isLogging;

    public void Start(PuzzleEventManager eventManager, PuzzleScore score, IPuzzleLimit limit)
    {
        // Restarting first stops the current run, so its listeners are removed and its summary
        // logged before new ones are added.
        if (isLogging)
        {
            Stop();
        }

        this.eventManager = eventManager;
        this.score = score;
        this.limit = limit;

        moveCount = 0;
        explodeCount = 0;
        // Time.time is scaled game time, so the logged duration follows Time.timeScale.
        startTime = Time.time;
        isLogging = true;

        eventManager.task.onMove.AddListener(OnMove);
        eventManager.piece.onExplode.AddListener(OnExplode);
    }

    public void Stop()
    {
        // A second Stop does nothing, so listeners are not removed twice and only one line is
        // logged.
        if (!isLogging)
        {
            return;
        }

        isLogging = false;

        eventManager.task.onMove.RemoveListener(OnMove);
        eventManager.piece.onExplode.RemoveListener(OnExplode);

        Debug.Log(string.Format("PuzzleAI: moves={0} explosions={1} score={2} stars={3} limit={4}({5}) time={6:F1}s",
            moveCount, explodeCount, score.value, score.stars, limit.value, limit.type, Time.time - startTime));
    }

    private void OnMove()
    {
        moveCount++;
    }

    private void OnExplode(PuzzlePiece piece)
    {
        explodeCount++;
    }
}
