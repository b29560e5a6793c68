/*
 * Keeps the player's counts of four puzzle boosts. The counts are loaded from the server and
 * lowered locally as boosts are used. Refresh is a coroutine that must run to completion before
 * the counts match the server; until then each count is zero. The constructor subscribes
 * OnUseBoost to the event manager's boost-use event. Both paths raise onChanged with the whole
 * model so views can redraw.
 */
using System.Collections;
using UnityEngine.Events;

/// <summary>
/// Carries the whole model rather than the single count that moved, so listeners reread all four
/// counts.
/// </summary>
public class PuzzleBoostModelEvent : UnityEvent<PuzzleBoost> { }
public class PuzzleBoost
{
    private GameManager gameManager;
    /// <summary>
    /// Each count is held in a safeint and is read or written only through its value property.
    /// </summary>
    private safeint _wandQuantity;
    private safeint _powderQuantity;
    private safeint _circleQuantity;
    private safeint _broomQuantity;
    public PuzzleBoost(GameManager gameManager, PuzzleEventManager eventManager)
    {
        this.gameManager = gameManager;
        _wandQuantity = new safeint(0);
        _powderQuantity = new safeint(0);
        _circleQuantity = new safeint(0);
        _broomQuantity = new safeint(0);
        onChanged = new PuzzleBoostModelEvent();
        eventManager.boost.onUse.AddListener(OnUseBoost);
    }
    public int wandQuantity
    {
        get
        {
            return _wandQuantity.value;
        }
    }
    public int powderQuantity
    {
        get
        {
            return _powderQuantity.value;
        }
    }
    public int circleQuantity
    {
        get
        {
            return _circleQuantity.value;
        }
    }
    public int broomQuantity
    {
        get
        {
            return _broomQuantity.value;
        }
    }
    public PuzzleBoostModelEvent onChanged { get; private set; }
    public IEnumerator Refresh()
    {
        // Asks the server for the user's goods in the puzzle-boost category; the response array is
        // read only after Send has finished.
        GameAPIRequest<UserGoodsListResponseJSON> boostRequest = gameManager.api.Post(new UserGoodsListRequestJSON(UserGoodsListRequestJSON.PuzzleBoost));
        yield return boostRequest.Send();
        for (int i = 0; i < boostRequest.result.response.Length; i++)
        {
            UserGoodsListResponseJSON.Response response = boostRequest.result.response[i];
            // Goods whose id maps to none of the four boost types fall through the switch and are
            // ignored, and a boost missing from the response keeps its previous count.
            switch (response.goods_id.ToEnum<PuzzleBoostType>())
            {
                case PuzzleBoostType.Wand:
                    _wandQuantity.value = response.have_number;
                    continue;
                case PuzzleBoostType.Powder:
                    _powderQuantity.value = response.have_number;
                    continue;
                case PuzzleBoostType.Circle:
                    _circleQuantity.value = response.have_number;
                    continue;
                case PuzzleBoostType.Broom:
                    _broomQuantity.value = response.have_number;
                    continue;
            }
        }
        // Raised once after the whole list is applied, not once per entry.
        onChanged.Invoke(this);
    }
    private void OnUseBoost(PuzzleBoostType type)
    {
        // The count is only lowered locally here; the next Refresh replaces it with the server's
        // number.
        gameManager.analytics.TrackPuzzleItemEvent((int)type);
        switch (type)
        {
            case PuzzleBoostType.Wand:
                _wandQuantity.value--;
                break;
            case PuzzleBoostType.Powder:
                _powderQuantity.value--;
                break;
            case PuzzleBoostType.Circle:
                _circleQuantity.value--;
                break;
            case PuzzleBoostType.Broom:
                _broomQuantity.value--;
                break;
        }
        onChanged.Invoke(this);
    }
}
