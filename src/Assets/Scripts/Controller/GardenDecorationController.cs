/*
 * Runs the place-and-edit flow for one decoration at a time. Select lifts a decoration, wires its
 * touch and drag events, and shows the grid highlight, quantity counter and control panel. The
 * panel buttons then commit, revert, flip or delete it, and every path except flip passes through
 * Deselect. Dragging converts pointer positions into the content's local space and keeps the
 * decoration at the offset it had from the press point. Init must run first because it creates the
 * five events and initialises the three UI parts, and Dispose clears every listener on those
 * events.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class GardenDecorationController : MonoBehaviour
{
    /// <summary>
    /// Also sent to the layer in Init, and used as the 16-unit drop and rise in the select and add
    /// animations.
    /// </summary>
    const int SelectedHeight = 16; // 選択時に算出される高さ

    [SerializeField]
    GardenGridHighlight gridHighlight = null;
    [SerializeField]
    GardenQuantityCounter quantityCounter = null;
    [SerializeField]
    GardenControlPanel controlPanel = null;

    GardenLayer layer;
    GardenContentController contentController;
    /// <summary>
    /// Set once in Init. When false, Select does nothing, so no decoration can be picked up.
    /// </summary>
    bool interactable;
    IGardenDecoration selected;
    /// <summary>
    /// Cell position minus press point in content space, recorded when a drag starts.
    /// </summary>
    Vector2 dragOffset;

    /// <summary>
    /// 飾りを追加したときに発行するイベント。
    /// </summary>
    public GardenEvent onAdd
    {
        get;
        private set;
    }

    /// <summary>
    /// 飾りを削除したときに発行するイベント。
    /// </summary>
    public GardenEvent onRemove
    {
        get;
        private set;
    }

    /// <summary>
    /// 飾りを選択したときに発行するイベント。
    /// </summary>
    public GardenEvent onSelect
    {
        get;
        private set;
    }

    /// <summary>
    /// 飾りを選択解除したときに発行するイベント。
    /// </summary>
    public GardenEvent onDeselect
    {
        get;
        private set;
    }

    /// <summary>
    /// 追加・削除したときに発行するイベント。
    /// </summary>
    public GardenEvent onChanged
    {
        get;
        private set;
    }

    public bool isSelected
    {
        get
        {
            return selected != null;
        }
    }

    public void Init(Camera mainCamera, GardenLayer layer, GardenContentController contentController, bool interactable)
    {
        this.layer = layer;
        this.contentController = contentController;
        this.interactable = interactable;
        
        onAdd = new GardenEvent();
        onRemove = new GardenEvent();
        onSelect = new GardenEvent();
        onDeselect = new GardenEvent();
        onChanged = new GardenEvent();

        // 初期化
        gridHighlight.Init();
        quantityCounter.Init(mainCamera, contentController.transform);
        controlPanel.Init(mainCamera, contentController.transform);

        // 飾りの選択時高さを調整
        layer.SetSelectedHeight(SelectedHeight);
    }

    public void Loop()
    {
        // カウンタとパネルを更新
        quantityCounter.Loop();
        controlPanel.Loop();
    }

    public void Dispose()
    {
        onAdd.RemoveAllListeners();
        onRemove.RemoveAllListeners();
        onSelect.RemoveAllListeners();
        onDeselect.RemoveAllListeners();
        onChanged.RemoveAllListeners();
    }

    /// <summary>
    /// 飾りを選択状態にして GridHighlight と QuantityCounter と ControlPanel を表示する。
    /// </summary>
    public void Select(IGardenDecoration decoration, int quantity)
    {
        if (!interactable)
        {
            return;
        }

        // A second Select while a decoration is held is ignored; Deselect has to come first.
        if (selected != null)
        {
            return;
        }

        // decoration.Select runs before the listeners and UI are set up, so a decoration that was
        // placed has already released its grid cells when the highlight is shown.
        selected = decoration;
        selected.Select(layer);
        StartCoroutine(PlaySelectAnimation(selected));
        selected.onTouchDown.AddListener(OnTouchDownSelected);
        selected.onTouchUp.AddListener(OnTouchUpSelected);
        selected.onBeginDrag.AddListener(OnBeginDragSelected);
        selected.onDrag.AddListener(OnDragSelected);
        selected.onEndDrag.AddListener(OnEndDragSelected);

        // 数量を登録
        quantityCounter.SetQuantity(quantity);

        // ハイライトとカウンタとパネルを表示
        gridHighlight.Show(selected);
        quantityCounter.Show(selected);
        controlPanel.Show(selected);
        onSelect.Invoke(selected);
    }

    /// <summary>
    /// 選択中の飾りを選択解除して GridHighlight と QuantityCounter と ControlPanel を非表示にする。
    /// </summary>
    public void Deselect()
    {
        // Unity's bool conversion is false for both null and destroyed objects, so a decoration
        // destroyed elsewhere is also skipped.
        if (!selected)
        {
            return;
        }

        selected.onTouchDown.RemoveListener(OnTouchDownSelected);
        selected.onTouchUp.RemoveListener(OnTouchUpSelected);
        selected.onBeginDrag.RemoveListener(OnBeginDragSelected);
        selected.onDrag.RemoveListener(OnDragSelected);
        selected.onEndDrag.RemoveListener(OnEndDragSelected);

        // ハイライトとカウンタとパネルを非表示
        gridHighlight.Hide();
        quantityCounter.Hide();
        controlPanel.Hide();
        // Listeners receive the decoration before the field is cleared.
        onDeselect.Invoke(selected);

        selected = null;
    }

    /// <summary>
    /// パネルの add (v) ボタンを押下したとき。
    /// 選択中の飾りの確定と add イベントの発行をしたのち選択解除する。
    /// </summary>
    public void OnTapAddButton()
    {
        // Requires a selection. The decoration and its cancelable flag are read before Deselect
        // clears the field and before Add sets origin. Because Add makes every decoration
        // cancelable, a new decoration fires onAdd exactly once, and placing one again fires only
        // onChanged.
        var decoration = selected;
        bool isDecorationCancelable = selected.cancelable;
        Deselect();
        decoration.Add(layer);
        StartCoroutine(PlayAddAnimation(decoration));
        if (!isDecorationCancelable) // 初回の add か
        {
            onAdd.Invoke(decoration); // 数量消費を発行
        }
        onChanged.Invoke(decoration);
    }

    /// <summary>
    /// パネルの cancel (x) ボタンを押下したとき。
    /// 選択解除したのち選択中だった飾りを元の位置と向きに戻す。
    /// </summary>
    public void OnTapCancelButton()
    {
        // Cancel does nothing for a decoration that was never added. Otherwise it returns to the
        // cell and facing it had before and is allocated on the grid again.
        var decoration = selected;
        Deselect();
        decoration.Cancel(layer);
    }

    /// <summary>
    /// パネルの reverse (r) ボタンを押下したとき。
    /// 選択中の飾りを左右反転したのち add/cancel/remove ボタンの位置を更新する。
    /// </summary>
    public void OnTapReverseButton()
    {
        // Showing the three parts again repositions them for the flipped shape. Selection and
        // listeners stay as they are.
        selected.Reverse();

        // ハイライトとカウンタとパネルを更新
        gridHighlight.Show(selected);
        quantityCounter.Show(selected);
        controlPanel.Show(selected);
    }

    /// <summary>
    /// パネルの remove (x) ボタンを押下したとき。
    /// 選択解除したのち remove イベントを発行し選択中だった飾りを削除する。
    /// </summary>
    public void OnTapRemoveButton()
    {
        // onRemove fires only for a decoration that had been added, the counterpart of onAdd on
        // its first add. Destroy takes effect at the end of the frame, so onChanged listeners
        // still receive the object.
        var decoration = selected;
        Deselect();
        if (decoration.cancelable)
        {
            onRemove.Invoke(decoration);
        }
        decoration.Remove();
        onChanged.Invoke(decoration);
    }

    /// <summary>
    /// Places the decoration 16 units below its cell and halves the gap before each yield, so the
    /// frames show offsets of -8, -4 and -2, then 0. PlayAddAnimation does the same from 16 units
    /// above.
    /// </summary>
    IEnumerator PlaySelectAnimation(IGardenDecoration decoration)
    {
        var t = decoration.transform;
        t.localPosition = new Vector3(t.localPosition.x, decoration.cell.localPosition.y - SelectedHeight, t.localPosition.z);
        for (int i = 0; i < 3; i++)
        {
            t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y + (decoration.cell.localPosition.y - t.localPosition.y) / 2f, t.localPosition.z);
            yield return null; // 次のフレームへ
        }
        t.localPosition = new Vector3(t.localPosition.x, decoration.cell.localPosition.y, t.localPosition.z);
    }

    IEnumerator PlayAddAnimation(IGardenDecoration decoration)
    {
        var t = decoration.transform;
        t.localPosition = new Vector3(t.localPosition.x, decoration.cell.localPosition.y + SelectedHeight, t.localPosition.z);
        for (int i = 0; i < 3; i++)
        {
            t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y + (decoration.cell.localPosition.y - t.localPosition.y) / 2f, t.localPosition.z);
            yield return null; // 次のフレームへ
        }
        t.localPosition = new Vector3(t.localPosition.x, decoration.cell.localPosition.y, t.localPosition.z);
    }

    void OnTouchDownSelected(IGardenDecoration decoration, PointerEventData eventData)
    {
        // Turns off content panning while a finger is on the selected decoration, so a drag moves
        // the decoration and not the view. OnTouchUpSelected turns panning back on.
        contentController.interactable = false;
    }

    void OnTouchUpSelected(IGardenDecoration decoration, PointerEventData eventData)
    {
        contentController.interactable = true;
    }

    /// <summary>
    /// 飾りのドラッグ開始時のイベントハンドラ。
    /// </summary>
    /// <param name="decoration">選択中の飾り</param>
    void OnBeginDragSelected(IGardenDecoration decoration, PointerEventData eventData)
    {
        // Contentローカル座標上でのマウス位置を記録
        Vector2 sp;
        // pressPosition is where the press began, so the offset stays tied to the first touch even
        // if the pointer moved before the drag started.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(contentController.rectTransform, eventData.pressPosition, eventData.pressEventCamera, out sp);

        // 飾りの位置とマウス位置の差をとる
        dragOffset = selected.cell.localPosition - sp;

        // 移動時はカウンタとパネルを非表示に
        quantityCounter.Hide();
        controlPanel.Hide();
    }

    void OnDragSelected(IGardenDecoration decoration, PointerEventData eventData)
    {
        // Contentローカル座標上でのマウス位置を記録
        Vector2 sp;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(contentController.rectTransform, eventData.position, eventData.pressEventCamera, out sp);

        // オフセットをとった位置に移動させる
        float x = sp.x + dragOffset.x;
        float y = sp.y + dragOffset.y;
        // Example: a cell at (100, 50) pressed at (110, 40) gives an offset of (-10, 10). A
        // pointer at (200, 0) then asks for (190, 10), and Move snaps that to the cell containing
        // it.
        selected.Move(x, y);

        // ハイライトを更新
        gridHighlight.Show(selected);
    }

    /// <summary>
    /// The counter and panel reappear at the cell where the drag ended.
    /// </summary>
    void OnEndDragSelected(IGardenDecoration decoration, PointerEventData eventData)
    {
        // カウンタとパネルを再表示
        quantityCounter.Show(selected);
        controlPanel.Show(selected);
    }
}
