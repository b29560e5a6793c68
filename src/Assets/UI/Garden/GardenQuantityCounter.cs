/*
 * Floating label showing how many of the selected garden decoration remain. SetQuantity must run
 * before Show, because Show does nothing for fewer than two. While a decoration is selected, Loop
 * keeps the label at the decoration's top right. Init must run first; it caches components and
 * starts the label hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class GardenQuantityCounter : MonoBehaviour
{
    [SerializeField] Text text;

    Camera mainCamera;
    Transform contentTransform;
    RectTransform selectedUILayerRectTransform;
    RectTransform rectTransform;
    IGardenDecoration selected;

    int quantity;
    Vector2 offset;

    public void Init(Camera mainCamera, Transform contentTransform)
    {
        this.mainCamera = mainCamera;
        this.contentTransform = contentTransform;
        selectedUILayerRectTransform = transform.parent.GetComponent<RectTransform>();
        rectTransform = GetComponent<RectTransform>();
        Hide();
    }

    public void Loop()
    {
        if (selected)
        {
            Move();
        }
    }

    public void SetQuantity(int quantity)
    {
        this.quantity = quantity;
        text.text = quantity.ToString();
    }

    public void Show(IGardenDecoration decoration)
    {
        // A quantity of 0 or 1 shows no counter, and the previous selection is left unchanged.
        if (quantity < 2)
        {
            return;
        }
        selected = decoration;
        // Horizontal offset follows the visible width, swapping in height when reversed; e.g.
        // width 3 gives (96, 96).
        offset = new Vector2(32 * (decoration.isReversed ? decoration.height : decoration.width), 96);
        Move();
        gameObject.SetActive(true);
    }

    void Move() 
    {
        // Same content-to-world-to-screen-to-local conversion as the control panel, but offset up
        // and right instead of down.
        Vector3 localPosition = new Vector3(
            selected.cell.localPosition.x + offset.x,
            selected.cell.localPosition.y + offset.y
        );
        var worldPosition = contentTransform.TransformPoint(localPosition);
        var screenPosition = mainCamera.WorldToScreenPoint(worldPosition);
        Vector2 anchoredPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(selectedUILayerRectTransform, screenPosition, null, out anchoredPosition);
        rectTransform.anchoredPosition = anchoredPosition;
    }

    public void Hide()
    {
        selected = null;
        gameObject.SetActive(false);
    }
}
