/*
 * Screenshot mode: a view that starts hidden and lets the player capture the main camera. Open
 * sizes the capture texture from the screen width, activates the view, and waits until the back
 * button deactivates it. Each photo press renders the main camera into a screen-sized render
 * texture, copies a centered region into the capture texture, and passes it to a new confirm
 * modal.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class ScreenshotView : MonoBehaviour
{
    [Header("Modal")]
    [SerializeField]
#pragma warning disable 0649
    private GameObject confirmModalPrefab;
#pragma warning restore 0649
    private CanvasGroup canvasGroup;
    private RenderTexture renderTexture;
    private Texture2D texture2D;
    private int userId;
    private Transform parent;
    private GameManager gameManager;

    private void Awake()
    {
        this.canvasGroup = GetComponent<CanvasGroup>();

        // Allocated once, at the screen size current when the object wakes; 24 is the depth-buffer
        // bit count.
        renderTexture = new RenderTexture(Screen.width, Screen.height, 24);

        gameObject.SetActive(false);
    }

    public void Init(int userId)
    {
        this.userId = userId;
    }

    public IEnumerator Open(Transform parent, GameManager gameManager)
    {
        this.parent = parent;
        this.gameManager = gameManager;

        // Size scales with screen width: at 1440 wide the factor is 2, giving 1224 by 816. Every
        // capture made before the next Open reuses this same texture.
        texture2D = new Texture2D(Mathf.FloorToInt(612 * (Screen.width / 720f)), Mathf.FloorToInt(408 * (Screen.width / 720f)), TextureFormat.ARGB32, false);

        gameObject.SetActive(true);
        yield return new WaitWhile(() => gameObject.activeSelf);
    }

    public void OnClickBackButton()
    {
        gameObject.SetActive(false);
    }

    public void OnClickPhotoButton()
    {
        var confirmModal = Instantiate(confirmModalPrefab).GetComponent<ScreenshotConfirmModal>();
        var texture2d = CaptureScreen();
        StartCoroutine(confirmModal.Open(parent, gameManager, texture2d, userId));
    }

    /// <summary>
    /// Renders the main camera off-screen and reads a centered rectangle from it. On a 1440 by 2560
    /// screen with a 1224 by 816 texture, the read starts at 108, 872. The camera target is reset
    /// right after rendering, so normal drawing continues to the screen.
    /// </summary>
    private Texture2D CaptureScreen()
    {
        Camera camera = Camera.main;
        camera.targetTexture = renderTexture;

        camera.Render();

        camera.targetTexture = null;

        // 作成したRenderTextureをRenderしているRenderTextureへ設定
        RenderTexture.active = renderTexture;

        // 作成したRenderTextureに書き出し
        texture2D.ReadPixels(new Rect((Screen.width - texture2D.width) / 2f, (Screen.height - texture2D.height) / 2f, texture2D.width, texture2D.height), 0, 0);
        texture2D.Apply();

        return texture2D;
    }
}
