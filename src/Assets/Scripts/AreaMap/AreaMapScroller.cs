/*
 * Scrolls the area map vertically. Drag events only start and stop the scroll; Loop, called from
 * AreaMapScene, reads the pointer's per-frame movement, moves the content rect and applies inertia
 * after release. Loop also keeps the visible window inside the current area map. Dragging more
 * than EXTRA_DISTANCE past an area's edge snaps the content to the neighbouring area and asks
 * AreaMapGenerator to rebuild areas. While the snap runs, isChanging suspends Loop; until the
 * rebuild ends, mapLoaded blocks further area switches.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class AreaMapScroller : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

    [SerializeField]
    private RectTransform contentRect;
    [SerializeField]
    private GameObject areaMapObj;

    private CanvasGroup canvasGroup;

    private bool isDrag = false;
    private bool isChanging = false;
    private bool isMoving = false;
    private bool isOutOfRange = false;

    /// <summary>
    /// stageIndex is the area in view and stagePrevIndex the area the generator last built around.
    /// Moving forward is allowed only while stageIndex is below stageClearedIndex.
    /// </summary>
    private int stageMaxIndex;
    private int stageIndex;
    private int stagePrevIndex;
    private int stageClearedIndex;
    private float areaMapHeight;
    private float viewportHeight;

    private float startTime;
    private Vector2 startPos = new Vector2(0, 0);
    private Vector2 targetPos = new Vector2(0, 0);
    /// <summary>
    /// The visible window's top and bottom in map space for targetPos; _currentMapTop and
    /// _currentMapBottom span the current area, from h*(i+1) down to h*i.
    /// </summary>
    private float _targetRectTop;
    private float _targetRectBottom;
    private bool mapLoaded = true;
    private float inertiaVelocity;

    private const float SCROLL_LIMIT_LENGTH = 25f; //1フレームあたり移動可能距離の上限
    private const float MINIMUM_SCROLL_START_DISTANCE = 0.07f; //移動の最低限の距離
    private const float INERTIA_RATE = 0.9f; //慣性の減衰度合
    private const float EXTRA_DISTANCE = 15f; //スクロール開始の余剰距離

    private float _scrollDistance;
    private float _currentMapTop;
    private float _currentMapBottom;

    private AreaMapGenerator mapGenerator;

    /// <summary>
    /// viewportHeight is capped at one area's height. The content starts snapped to the current
    /// area: with h 2000, v 1000 and area 1, y is -1000 and the window covers 2000 to 3000.
    /// </summary>
    public void Init(AreaMapGenerator mapGenerator) {
        this.mapGenerator = mapGenerator;
        areaMapHeight = areaMapObj.GetComponent<RectTransform>().rect.height;
        viewportHeight = Mathf.Min(GetComponent<RectTransform>().rect.height, areaMapHeight);
        canvasGroup = GetComponent<CanvasGroup>();
        stageMaxIndex = mapGenerator.MaxAreaID;
        stageIndex = mapGenerator.CurrentAreaID;
        stagePrevIndex = stageIndex;
        stageClearedIndex = mapGenerator.ClearedAreaID;
        contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, GetIndexPositionY());
        SetTargetContentSize();
        SetAreaMapSize();
        targetPos.y = _targetRectBottom;
    }

    /// <summary>
    /// Does nothing while a snap animation runs. Input is turned back on every idle frame, which is
    /// also how input returns after an area reload.
    /// </summary>
    public void Loop() {
        if (!isChanging) {
            if (!isDrag) {
                AllowUserInput(true);
                if (isMoving) {
                    InertiaMove();
                }
            }

            if (isDrag) {
                DragMoveProcess();
            }

            UpdateContentCoordinate();
        }
    }

    /// <summary>
    /// Converts targetPos into a window: top = h - y, and bottom = top - v.
    /// </summary>
    private void SetTargetContentSize() {
        _targetRectTop = -targetPos.y + areaMapHeight;
        _targetRectBottom = -targetPos.y + areaMapHeight - viewportHeight;
    }

    private void SetAreaMapSize() {
        _currentMapTop = areaMapHeight * (stageIndex + 1);
        _currentMapBottom = areaMapHeight * stageIndex;
    }

    /// <summary>
    /// Continues the last drag delta, shrinking it by 0.9 each frame: 25, then 22.5, then 20.25.
    /// </summary>
    private void InertiaMove() {
        Vector2 move = contentRect.anchoredPosition;
        move.y += inertiaVelocity;
        targetPos = move;
        inertiaVelocity *= INERTIA_RATE;
        SetTargetContentSize();
    }

    private void DragMoveProcess() {
        // startPos is reset at the end of each call, so this is the pointer's movement since the
        // previous frame, capped at 25 either way. A downward drag gives a negative value, which
        // raises the window in map space.
        _scrollDistance = Mathf.Clamp(Input.mousePosition.y - startPos.y, -SCROLL_LIMIT_LENGTH, SCROLL_LIMIT_LENGTH);

        targetPos = new Vector2(contentRect.anchoredPosition.x, contentRect.anchoredPosition.y + _scrollDistance);
        SetTargetContentSize();

        if (mapLoaded) {
            if (_scrollDistance < 0 && _targetRectTop > _currentMapTop) {
                isOutOfRange = true;
            }
            else if (_scrollDistance > 0 && _targetRectBottom < _currentMapBottom) {
                isOutOfRange = true;
            }

            // Going forward needs a downward drag, an area after this one, an index below the
            // cleared area, and the window top more than 15 past the area top. Going back needs an
            // upward drag, a non-zero index, and the bottom more than 15 below the area bottom.
            if (_scrollDistance < 0 && (stageIndex != stageMaxIndex) && (stageIndex < stageClearedIndex) && (_targetRectTop > _currentMapTop)) {
                if (_targetRectTop > _currentMapTop + EXTRA_DISTANCE) {
                    NextAreaMap();
                }
            }
            else if (_scrollDistance > 0 && (stageIndex != 0) && (_targetRectBottom < _currentMapBottom) && (_targetRectBottom < _currentMapBottom - EXTRA_DISTANCE)) {
                BackAreaMap();
            }
        }

        startPos.y = Input.mousePosition.y;
    }

    /// <summary>
    /// targetPos is applied only while the window stays within 15 of the area edges and not past
    /// the top of the last cleared area or the bottom of area 0. Otherwise the content stays where
    /// it is and inertia stops.
    /// </summary>
    private void UpdateContentCoordinate() {
        if ((_targetRectBottom > _currentMapBottom - EXTRA_DISTANCE) && (_targetRectTop < _currentMapTop + EXTRA_DISTANCE)) {
            if ((stageIndex == stageClearedIndex && _targetRectTop > _currentMapTop) || (stageIndex == 0 && _targetRectBottom < _currentMapBottom)) {
                Debug.Log("Out of range");
                isMoving = false;
                return;
            }
            contentRect.anchoredPosition = new Vector2(targetPos.x, targetPos.y);
        }
        else {
            isMoving = false;
        }
    }

    private void NextAreaMap() {
        stageIndex++;
        MovedScroll();
    }

    private void BackAreaMap() {
        stageIndex--;
        MovedScroll();
    }

    /// <summary>
    /// Starts the snap to the position of the current stageIndex, with drag and input off until it
    /// ends.
    /// </summary>
    private void MovedScroll() {
        isDrag = false;
        isChanging = true;
        mapLoaded = false;
        AllowUserInput(false);
        targetPos = GetTargetPosition();
        startTime = Time.time;
        StartCoroutine(MoveUpdateInternal());
    }

    private IEnumerator MoveUpdateInternal() {
        yield return MoveUpdate();
    }

    private IEnumerator MoveUpdate() {
        while (Vector2.Distance(contentRect.anchoredPosition, targetPos) >= MINIMUM_SCROLL_START_DISTANCE) {
            // t is the seconds elapsed since the snap began, so each frame covers a larger share
            // of the remaining gap. Once a second has passed, Lerp returns targetPos exactly.
            contentRect.anchoredPosition = Vector2.Lerp(contentRect.anchoredPosition, targetPos, Time.time - startTime);
            yield return null;
        }
        contentRect.anchoredPosition = targetPos;
        isChanging = false;
        isOutOfRange = false;
        isMoving = false;

        // An unchanged index means a snap back, so input and mapLoaded are restored here; a
        // changed index rebuilds areas first.
        if (stageIndex != stagePrevIndex) {
            yield return ReloadAreaMap();
        }
        else {
            AllowUserInput(true);
            mapLoaded = true;
        }
        SetTargetContentSize();
        SetAreaMapSize();
    }

    private void AllowUserInput(bool isActive) {
        canvasGroup.blocksRaycasts = isActive;
    }

    /// <summary>
    /// Forward: deletes an area unless arriving at area 1, then builds the next area only while it
    /// is below the cleared index. Back: deletes unless at the top of the reachable range, then
    /// builds the previous area unless at 0. Every branch sets mapLoaded again before
    /// stagePrevIndex catches up.
    /// </summary>
    private IEnumerator ReloadAreaMap() {
        if (stageIndex > stagePrevIndex) {
            if (stageIndex != 1) {
                mapGenerator.DeleteAreaMap(false);
            }
            if (stageIndex != stageMaxIndex) {

                if (stageIndex < stageClearedIndex) {
                    yield return mapGenerator.CreateAreaMap(stageIndex + 1, true);
                }
                mapLoaded = true;
            }
            else {
                mapLoaded = true;
            }
        }
        else {
            if ((stageIndex != stageMaxIndex - 1) && (stageIndex < stageClearedIndex - 1)) {
                mapGenerator.DeleteAreaMap(true);
            }
            if (stageIndex != 0) {
                yield return mapGenerator.CreateAreaMap(stageIndex - 1, false);
                mapLoaded = true;
            }
            else {
                mapLoaded = true;
            }
        }
        stagePrevIndex = stageIndex;
        yield return null;
    }

    private Vector2 GetTargetPosition() {
        return new Vector2(contentRect.anchoredPosition.x, GetIndexPositionY());
    }

    /// <summary>
    /// Puts the window bottom on the area bottom: -(h*i) + h - v. With h 2000 and v 1000 this gives
    /// 1000 for area 0 and -1000 for area 1.
    /// </summary>
    private float GetIndexPositionY() {
        return -(areaMapHeight * stageIndex) + areaMapHeight - viewportHeight;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        isDrag = true;
        startPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        isMoving = false;
    }

    /// <summary>
    /// The last frame's delta becomes the inertia speed. A drag that ended out of range snaps back
    /// to the current area instead of coasting.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData) {
        isDrag = false;
        if (!isChanging) {
            isMoving = true;
        }
        inertiaVelocity = _scrollDistance;

        if (isOutOfRange && !isChanging) {
            targetPos = new Vector2(contentRect.anchoredPosition.x, GetIndexPositionY());
            MovedScroll();
        }
    }

    /// <summary>
    /// Movement comes from Input.mousePosition in Loop, not from this event. Unity sends begin and
    /// end drag events only to handlers that also implement IDragHandler.
    /// </summary>
    public void OnDrag(PointerEventData eventData) {
    }
}
