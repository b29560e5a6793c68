/*
 * Grid-placed decorations that snap to cells, can be flipped horizontally, and pass pointer input
 * on through six events. origin holds the cell of the last Add and stays null until the first one,
 * which drives a cycle: Select frees a placed decoration's grid cells, Add records the current
 * cell and allocates it, and Cancel returns to origin and adds again. ImageGardenDecoration also
 * moves itself between the layer's selected and normal image layers and accepts hits only inside a
 * diamond around its footprint.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GardenDecorationEvent : UnityEvent<IGardenDecoration, PointerEventData>
{
}

public abstract class IGardenDecoration : MonoBehaviour, IPointerClickHandler, IInitializePotentialDragHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int id;
    public int width;
    public int height;
    public bool reversible;
    public bool walkable;

    /// <summary>
    /// Cell of the most recent Add; whether it is set is what cancelable reports.
    /// </summary>
    GardenCell origin = null;
    /// <summary>
    /// Facing at the time of Select, so Cancel can undo a flip made since then.
    /// </summary>
    bool isReversedOnSelect = false;

    public GardenCell cell
    {
        get;
        private set;
    }

    public bool isReversed
    {
        get;
        private set;
    }

    public bool hasOwner
    {
        get;
        private set;
    }

    public GardenDecorationEvent onTap
    {
        get;
        private set;
    }

    public GardenDecorationEvent onTouchDown
    {
        get;
        private set;
    }

    public GardenDecorationEvent onTouchUp
    {
        get;
        private set;
    }

    public GardenDecorationEvent onBeginDrag
    {
        get;
        private set;
    }

    public GardenDecorationEvent onDrag
    {
        get;
        private set;
    }

    public GardenDecorationEvent onEndDrag
    {
        get;
        private set;
    }

    public bool cancelable
    {
        get
        {
            return origin != null;
        }
    }

    public virtual void Init(GardenCell cell, bool isReversed, bool hasOwner)
    {
        origin = null;
        isReversedOnSelect = false;
        this.cell = cell;
        // Cleared here and then flipped through Reverse, so the flag and the x scale are set
        // together.
        this.isReversed = false;
        this.hasOwner = hasOwner;
        onTap = new GardenDecorationEvent();
        onTouchDown = new GardenDecorationEvent();
        onTouchUp = new GardenDecorationEvent();
        onBeginDrag = new GardenDecorationEvent();
        onDrag = new GardenDecorationEvent();
        onEndDrag = new GardenDecorationEvent();

        // グリッドの格子点へ配置する
        Move(cell.localPosition.x, cell.localPosition.y);

        if (isReversed)
        {
            Reverse();
        }
    }

    public virtual void Select(GardenLayer layer)
    {
        if (origin != null)
        {
            // Releases its grid cells while the decoration is moved; Add or Cancel allocates them
            // again.
            origin.grid.Deallocate(this);
        }
        isReversedOnSelect = isReversed;
    }

    public virtual void Add(GardenLayer layer)
    {
        origin = cell;
        origin.grid.Allocate(this);
    }

    public void Remove()
    {
        if (origin != null)
        {
            origin.grid.Deallocate(this);
        }
        Destroy(gameObject);
    }

    public void Move(float x, float y)
    {
        cell = cell.grid.GetCell(x, y);
        // Snaps to the position of the cell containing (x, y), so in-between positions are not
        // kept.
        transform.localPosition = cell.localPosition;
    }

    public void Cancel(GardenLayer layer)
    {
        if (origin == null)
        {
            return;
        }

        // 移動前の座標に移動
        Move(origin.localPosition.x, origin.localPosition.y);

        // 反転状態が変化していた場合は反転
        if (isReversed != isReversedOnSelect)
        {
            Reverse();
        }

        Add(layer);
    }

    public void Reverse()
    {
        isReversed = !isReversed;
        // Sets the whole scale, so any other scale on this transform is replaced by ±1 in x and 1
        // elsewhere.
        transform.localScale = new Vector3(isReversed ? -1 : 1, 1f, 1f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!eventData.dragging)
        {
            onTap.Invoke(this, eventData);
        }
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        // Unity calls this on press when a drag handler is found, so it serves as the touch-down
        // event.
        onTouchDown.Invoke(this, eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        onTouchUp.Invoke(this, eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        onBeginDrag.Invoke(this, eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        onDrag.Invoke(this, eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onEndDrag.Invoke(this, eventData);
    }
}

public class ImageGardenDecoration : IGardenDecoration, IGardenImage, ICanvasRaycastFilter
{
    public override void Select(GardenLayer layer)
    {
        base.Select(layer);
        layer.AddToSelectedImageLayer(this);
    }

    public override void Add(GardenLayer layer)
    {
        base.Add(layer);
        layer.AddToImageLayer(this);
    }

    /// <summary>
    /// Measures the pointer from a point (height - 1) half-cell heights below the pivot and accepts
    /// it inside a diamond twice as wide as it is tall. For width 2 that reaches 2 HalfWidth to
    /// either side and HalfWidth up or down.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // 当たり判定を簡略化した世界座標上でのマウス位置
        var wp = eventCamera.ScreenToWorldPoint(sp) - (transform.position - new Vector3(0, (height - 1) * GardenCell.HalfHeight));

        // 当たり判定を菱形にする
        return (Mathf.Abs(wp.x) + Mathf.Abs(2f * wp.y)) < width * GardenCell.HalfWidth;
    }

    Transform IGardenImage.transform { get { return transform; } }
}
