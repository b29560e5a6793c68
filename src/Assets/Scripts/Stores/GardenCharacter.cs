/*
 * Base for garden characters that stand on a grid cell, run a state machine on each Loop, and may
 * carry a gift balloon that follows them and is collected with a tap. A subclass must call
 * SetStateMachine before Loop runs, and Init must run before Move, since each relies on fields the
 * earlier call sets.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GardenCharacterEvent : UnityEvent<IGardenCharacter>
{
}

public abstract class IGardenCharacter : MonoBehaviour, IPointerClickHandler, IDragHandler
{
    public int id;
    public GardenCharacterParameter.IdleDuration idleDuration;
    public GardenCharacterParameter.WalkSpeed walkSpeed;
    public GardenCharacterParameter.WalkFrequency walkFrequency;
    public GardenCharacterParameter.WalkDistance walkDistance;

    IGardenCharacterStateMachine state;
    GardenGiftBalloon balloon;

    public GardenCell cell
    {
        get;
        private set;
    }

    public bool hasGift
    {
        get;
        private set;
    }

    public GardenCharacterParameter.Direction direction
    {
        get;
        set;
    }

    public GardenCharacterEvent onGift
    {
        get;
        private set;
    }

    public virtual void Init(GardenCell cell)
    {
        this.cell = cell;
        hasGift = false;
        direction = GardenCharacterParameter.Direction.LeftFront;
        onGift = new GardenCharacterEvent();
        // cell is assigned before Move, which looks up the new cell through cell.grid. hasGift is
        // already false, so no balloon is moved.
        Move(cell.localPosition.x, cell.localPosition.y);
    }

    public void SetGiftBalloon(GardenGiftBalloon balloon)
    {
        this.balloon = balloon;
        hasGift = true;
    }

    protected void SetStateMachine(IGardenCharacterStateMachine state)
    {
        this.state = state;
    }

    public void Loop()
    {
        state.Loop();
        if (hasGift) 
        {
            balloon.Loop();
        }
    }

    public virtual void AddTo(GardenLayer layer)
    {
        if (hasGift)
        {
            layer.AddToSelectedImageLayer(balloon);
        }
    }

    /// <summary>
    /// Unlike a decoration, the character keeps the exact x and y; only its cell is looked up from
    /// them.
    /// </summary>
    public void Move(float x, float y)
    {
        cell = cell.grid.GetCell(x, y);
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
        if (hasGift)
        {
            balloon.Move(x, y);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A release that ends a drag does not count as a tap.
        if (eventData.dragging)
        {
            return;
        }

        if (hasGift)
        {
            hasGift = false;
            Destroy(balloon.gameObject);
            balloon = null;
            onGift.Invoke(this);
        }
        // Every tap switches to Cheer, whether or not there was a gift.
        state.ChangeState(GardenCharacterStateName.Cheer);
    }

    /// <summary>
    /// Implementing IDragHandler makes the character the drag target, which lets the event system
    /// mark a moving press as dragging for the check in OnPointerClick.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }
}
