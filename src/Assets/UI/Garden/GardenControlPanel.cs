/*
 * Floating button panel that follows the selected garden decoration on screen. Show chooses which
 * buttons apply to that decoration, and Hide clears the selection. Loop, called each frame by its
 * owner, repositions the panel below the decoration while one is selected. Init must run first; it
 * caches the components and starts the panel hidden.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class GardenControlPanel : MonoBehaviour
{
    [SerializeField] Button addButton;
    [SerializeField] Button cancelButton;
    [SerializeField] Button removeButton;
    [SerializeField] Button reverseButton;

    Camera mainCamera;
    Transform contentTransform;
    RectTransform selectedUILayerRectTransform;
    RectTransform rectTransform;
    CanvasGroup canvasGroup;

    IGardenDecoration selected;
    /// <summary>
    /// Vertical distance below the decoration's cell, in content units.
    /// </summary>
    float offset;

    public void Init(Camera mainCamera, Transform contentTransform)
    {
        this.mainCamera = mainCamera;
        this.contentTransform = contentTransform;
        selectedUILayerRectTransform = transform.parent.GetComponent<RectTransform>();
        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        Hide();
    }

    public void Loop()
    {
        if (selected)
        {
            Move();
        }
    }

    public void Show(IGardenDecoration decoration)
    {
        selected = decoration;
        // The sum of width and height is the same whether or not the decoration is reversed; e.g.
        // 2 by 3 gives 16 × 5 = 80.
        offset = 16 * (decoration.width + decoration.height);
        // Add is offered only when the decoration's grid reports free space for it.
        addButton.gameObject.SetActive(decoration.cell.grid.HasEmpty(decoration));
        cancelButton.gameObject.SetActive(decoration.cancelable);
        reverseButton.gameObject.SetActive(decoration.reversible);
        Move();
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
    }

    void Move() 
    {
        // Maps a point below the cell from garden content space to world space, then to screen
        // space, then into the panel's parent rect.
        Vector3 localPosition = new Vector3(
            selected.cell.localPosition.x,
            selected.cell.localPosition.y - offset
        );
        var worldPosition = contentTransform.TransformPoint(localPosition);
        var screenPosition = mainCamera.WorldToScreenPoint(worldPosition);
        Vector2 anchoredPosition;
        // A null camera is passed, which treats the parent canvas as a screen-space overlay.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(selectedUILayerRectTransform, screenPosition, null, out anchoredPosition);
        rectTransform.anchoredPosition = anchoredPosition;
    }

    public void Hide()
    {
        selected = null;
        // Hidden by alpha and raycast blocking rather than deactivation, so the object stays
        // active but cannot be seen or clicked.
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
    }
}
