/*
 * Turns board input into queued tasks: tap and swap events from the event manager become boost or
 * swap tasks added to the task manager. Two pieces of state gate this. Interactable is cleared
 * when any task begins and set again when one ends, so input that arrives while a task runs is
 * dropped. The selected boost is set on select and reset to None on cancel or use, and it decides
 * what a tap or swap produces.
 */
using UnityEngine;
using UnityEngine.Events;

public class PuzzleController
{
    private PuzzleTaskManager taskManager;
    private bool interactable;
    private PuzzleBoostType selectedBoostType;

    public PuzzleController(PuzzleEventManager eventManager, PuzzleTaskManager taskManager)
    {
        this.taskManager = taskManager;
        this.interactable = true;
        this.selectedBoostType = PuzzleBoostType.None;
        eventManager.cell.onTap.AddListener(OnTap);
        eventManager.swap.onSwap.AddListener(OnSwap);
        eventManager.task.onBegin.AddListener(OnBeginTask);
        eventManager.task.onEnd.AddListener(OnEndTask);
        eventManager.boost.onSelect.AddListener(OnActiveBoost);
        eventManager.boost.onCancel.AddListener(OnInactiveBoost);
        eventManager.boost.onUse.AddListener(OnInactiveBoost);
    }

    public void Dispose()
    {
    }

    private void OnTap(PuzzleCell cell)
    {
        // Taps with no boost selected, or with Broom selected, fall through the switch and do
        // nothing.
        if (!interactable) return;
        switch (selectedBoostType)
        {
            case PuzzleBoostType.Wand:
                if (cell.markable || (cell.hasPiece && cell.piece.markable))
                {
                    taskManager.Add(new WandBoostTask(cell));
                }
                break;
            case PuzzleBoostType.Powder:
                if (cell.hasPiece && cell.piece.mutatable)
                {
                    taskManager.Add(new PowderBoostTask(cell));
                }
                break;
            case PuzzleBoostType.Circle:
                // Circle ignores which cell was tapped and queues its task every time.
                taskManager.Add(new CircleBoostTask());
                break;
        }
    }

    private void OnSwap(PuzzleCell source, PuzzleCell target)
    {
        if (!interactable) return;
        // Swaps are ignored while a tap-driven boost is selected, and a swap between two cells
        // that both lack a piece is ignored as well.
        if (selectedBoostType == PuzzleBoostType.Wand || selectedBoostType == PuzzleBoostType.Powder || selectedBoostType == PuzzleBoostType.Circle) return;
        if (!source.hasPiece && !target.hasPiece) return;
        if (selectedBoostType == PuzzleBoostType.Broom)
        {
            taskManager.Add(new BroomBoostTask(source, target));
        }
        else
        {
            taskManager.Add(new SwapTask(source, target, false));
        }
    }

    private void OnBeginTask()
    {
        interactable = false;
    }

    private void OnEndTask()
    {
        interactable = true;
    }

    private void OnActiveBoost(PuzzleBoostType type)
    {
        selectedBoostType = type;
    }

    private void OnInactiveBoost(PuzzleBoostType type)
    {
        selectedBoostType = PuzzleBoostType.None;
    }
}
