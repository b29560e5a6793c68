/*
 * Pans and zooms a garden content rectangle from a TouchScript transform gesture, using the main
 * camera's orthographic size as the zoom level and sizing a viewport rect to match what the camera
 * sees. During a gesture, OnGesture rebuilds the position from the position at gesture start plus
 * the accumulated pan, shows any overshoot past a soft border at half strength, and clamps it at a
 * hard limit. Between gestures, Loop pulls camera size and position back inside their soft borders
 * a little on each call and applies decaying pan inertia. Both position bounds shrink as the
 * camera size grows, and Init must run before Loop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;

public class GardenContentController : MonoBehaviour
{
    // カメラサイズの下限
    const float CameraLowerLimitSize = 280f;
    // カメラサイズの下方向の変形始点
    const float CameraLowerBorderSize = 320f;
    // カメラサイズの初期値
    const float CameraDefaultSize = 640f;
    // カメラサイズの上方向の変形始点
    const float CameraHigherBorderSize = 920f;
    // カメラサイズの上限
    const float CameraHigherLimitSize = 1060f;
    // カメラサイズのしまりやすさ
    const float CameraSizeErasticity = 8f;

    // 座標制限の中心からの座標変化境界線
    static readonly Vector2 BorderHalfSize = new Vector2(1800f, 1350f);
    // 座標制限の中心からの座標制限
    static readonly Vector2 LimitHalfSize = new Vector2(2048f, 2048f);
    // 座標のしまりやすさ
    const float PositionErasticity = 2f;
    // 座標の慣性の摩擦率
    const float PositionFriction = 0.9f;

    [SerializeField]
    TransformGesture gesture = null;
    [SerializeField]
    RectTransform viewportRectTransform = null;
    [SerializeField]
    RectMask2D viewportMask = null;

    Camera mainCamera;

    /// <summary>
    /// True from TransformStarted to TransformCompleted; Loop does nothing while it is set, so
    /// elastic return and inertia never act against the finger.
    /// </summary>
    bool isGesturing;
    /// <summary>
    /// The gesture's pan is applied as startPosition plus totalDeltaPosition on each update, not
    /// added to the current position, so the border reduction in ConvergePositionOnBorder is not
    /// compounded from frame to frame.
    /// </summary>
    Vector2 startPosition;
    Vector2 totalDeltaPosition;
    /// <summary>
    /// Distance added to the position on each Loop call after release; a new gesture zeroes it.
    /// </summary>
    Vector2 inertialVelocity;

    public RectTransform rectTransform
    {
        get;
        private set;
    }

    bool _interactable;
    public bool interactable
    {
        get
        {
            return _interactable;
        }
        set
        {
            // Returning early on an unchanged value keeps the three handlers from being subscribed
            // twice.
            if (value == _interactable)
            {
                return;
            }

            // Assigns and tests in one step: true subscribes the gesture handlers, false removes
            // them.
            if (_interactable = value)
            {
                gesture.TransformStarted += OnBeginGesture;
                gesture.Transformed += OnGesture;
                gesture.TransformCompleted += OnEndGesture;
            }
            else
            {
                gesture.TransformStarted -= OnBeginGesture;
                gesture.Transformed -= OnGesture;
                gesture.TransformCompleted -= OnEndGesture;
            }
        }
    }

    public void Init(Camera mainCamera)
    {
        this.mainCamera = mainCamera;
        // Fetched before the viewport is sized, because SetViewportSize nudges its
        // anchoredPosition.
        rectTransform = GetComponent<RectTransform>();
        
        // 座標と大きさの初期化
        interactable = true;
        // Assigned directly, not through SetCameraSize, which skips the viewport update when the
        // size already equals the new one.
        mainCamera.orthographicSize = CameraDefaultSize;
        SetViewportSize();
    }

    void OnBeginGesture(object sender, EventArgs args)
    {
        isGesturing = true;
        startPosition = rectTransform.anchoredPosition;
        totalDeltaPosition = Vector2.zero;

        // 慣性を初期化
        inertialVelocity = Vector2.zero;
    }

    void OnGesture(object sender, EventArgs args)
    {
        // A DeltaScale above 1 (fingers spreading) divides the size down and zooms in: size 640
        // with DeltaScale 1.25 becomes 512. A scale of zero or below is ignored.
        if (gesture.DeltaScale > 0f)
        {
            // カメラサイズを拡大縮小
            SetCameraSize(ClampCameraSizeOnLimit(mainCamera.orthographicSize * (1f / gesture.DeltaScale)));
        }

        // The comparisons are strict, so panning stops as soon as the size reaches 280 or 1060
        // exactly. A delta with a NaN component is dropped.
        if (CameraLowerLimitSize < mainCamera.orthographicSize && mainCamera.orthographicSize < CameraHigherLimitSize)
        {
            var deltaPos = (Vector2)gesture.DeltaPosition;
            if (!(float.IsNaN(deltaPos.x) || float.IsNaN(deltaPos.y)))
            {
                // カメラサイズが上限・下限のときは位置を動かさないように
                totalDeltaPosition += deltaPos;
            }
        }

        SetPosition(ClampPositionOnLimit(ConvergePositionOnBorder(startPosition + totalDeltaPosition)));
    }

    void OnEndGesture(object sender, EventArgs args)
    {
        // A completion without a matching start is ignored and leaves inertia untouched.
        if (!isGesturing)
        {
            return;
        }

        isGesturing = false;
        // The last update's DeltaPosition becomes the per-Loop velocity. If that update scaled at
        // all, the content stays where it is.
        if (gesture.DeltaScale == 1f)
        {
            // ピンチしていないのでパンの慣性を有効に
            inertialVelocity = gesture.DeltaPosition;
        }
    }

    public void Loop()
    {
        if (isGesturing)
        {
            return;
        }

        // The size converges first, so the position bounds below use the new size.
        SetCameraSize(ConvergeCameraSizeOnBorder(mainCamera.orthographicSize));
        UpdateInertialVelocity();
        // Velocity is decayed before it is added, so the first step after release is 0.9 of the
        // last gesture delta.
        SetPosition(ClampPositionOnLimit(ConvergePositionOnBorder(rectTransform.anchoredPosition + inertialVelocity)));
    }

    public void Dispose()
    {
        interactable = false;
        mainCamera.orthographicSize = CameraDefaultSize;
    }

    void SetCameraSize(float size)
    {
        // Skipping near-equal sizes keeps every idle Loop call from resizing the viewport and
        // nudging the layout.
        if (Mathf.Approximately(mainCamera.orthographicSize, size))
        {
            return;
        }

        mainCamera.orthographicSize = size;
        SetViewportSize();
    }

    void SetViewportSize()
    {
        float height = 2f * mainCamera.orthographicSize;
        // The viewport matches the camera's visible area in world units: size 640 with aspect 1.5
        // gives 1920 by 1280.
        viewportRectTransform.sizeDelta = new Vector2(height * mainCamera.aspect, height);

        // Layout を更新
        rectTransform.anchoredPosition += Vector2.one;
        rectTransform.anchoredPosition -= Vector2.one;
    }

    void UpdateInertialVelocity()
    {
        // Scales by 0.9 per call and zeroes the velocity once its length drops below 1: a speed of
        // 10 falls to 9, 8.1 and so on, and stops after 22 calls.
        if (inertialVelocity.sqrMagnitude > 0f)
        {
            // パンの慣性は減衰される
            inertialVelocity *= PositionFriction;
            if (inertialVelocity.sqrMagnitude < 1f)
            {
                inertialVelocity = Vector2.zero;
            }
        }
    }

    void SetPosition(Vector2 position)
    {
        if (position != rectTransform.anchoredPosition)
        {
            rectTransform.anchoredPosition = position;
        }
    }

    float ConvergeCameraSizeOnBorder(float size)
    {
        // Moves the size 1/8 of the way back to 320 or 920 per call and snaps once within 1 unit:
        // 300 becomes 302.5 and then 304.69, and 919.5 snaps to 920. Sizes between the borders
        // come back unchanged.
        if (size < CameraLowerBorderSize)
        {
            var d = CameraLowerBorderSize - size;
            if (d < 1f)
            {
                size = CameraLowerBorderSize;
            }
            else
            {
                size += d / CameraSizeErasticity;
            }
        }
        else if (size > CameraHigherBorderSize)
        {
            // d is negative here, so adding d/8 shrinks the size.
            var d = CameraHigherBorderSize - size;
            if (d > -1f)
            {
                size = CameraHigherBorderSize;
            }
            else
            {
                size += d / CameraSizeErasticity;
            }
        }
        return size;
    }

    float ClampCameraSizeOnLimit(float size)
    {
        return Mathf.Clamp(size, CameraLowerLimitSize, CameraHigherLimitSize);
    }

    /// <summary>
    /// The soft border is BorderHalfSize minus the camera's half extents, so it is the visible
    /// edge, not the centre, that meets it. Each call halves the overshoot and snaps once it is
    /// under 1 unit. With size 640 and aspect 1.5 the x border is 1800 - 960 = 840, so an x of 1040
    /// becomes 940.
    /// </summary>
    Vector2 ConvergePositionOnBorder(Vector2 v)
    {
        // カメラサイズに応じて変化する変形境界線と制限サイズを求める
        Vector2 borderSize = new Vector2(BorderHalfSize.x - mainCamera.orthographicSize * mainCamera.aspect, BorderHalfSize.y - mainCamera.orthographicSize);

        // 座標制限のしまりやすさに従って中心に戻そうとする
        if (v.x < -borderSize.x)
        {
            var d = v.x + borderSize.x;
            if (d > -1f)
            {
                v.x = -borderSize.x;
            }
            else
            {
                v.x -= d / PositionErasticity;
            }
        }
        else if (v.x > borderSize.x)
        {
            var d = v.x - borderSize.x;
            if (d < 1f)
            {
                v.x = borderSize.x;
            }
            else
            {
                v.x -= d / PositionErasticity;
            }
        }

        if (v.y < -borderSize.y)
        {
            var d = v.y + borderSize.y;
            if (d > -1f)
            {
                v.y = -borderSize.y;
            }
            else
            {
                v.y -= d / PositionErasticity;
            }
        }
        else if (v.y > borderSize.y)
        {
            var d = v.y - borderSize.y;
            if (d < 1f)
            {
                v.y = borderSize.y;
            }
            else
            {
                v.y -= d / PositionErasticity;
            }
        }

        return v;
    }

    /// <summary>
    /// Hard bound applied after the soft one: for size 640 and aspect 1.5 it is 2048 - 960 = 1088
    /// in x and 2048 - 640 = 1408 in y.
    /// </summary>
    Vector2 ClampPositionOnLimit(Vector2 v)
    {
        // カメラサイズに応じて変化する変形境界線と制限サイズを求める
        Vector2 limitSize = new Vector2(LimitHalfSize.x - mainCamera.orthographicSize * mainCamera.aspect, LimitHalfSize.y - mainCamera.orthographicSize);

        // 座標は絶対に制限範囲より超えない
        v.x = Mathf.Clamp(v.x, -limitSize.x, +limitSize.x);
        v.y = Mathf.Clamp(v.y, -limitSize.y, +limitSize.y);

        return v;
    }
}
