/*
 * Spawns one present icon 60 right and 5 down from the given anchored position; the base tracks it
 * for deletion.
 */
using UnityEngine;

public class PresentIconGenerator : BaseAreaMapIconGenerator {
    [SerializeField]
    GameObject presentIconPrefab;

    public void CreateIcon(Vector2 pos) {
        GameObject iconObj = Create(presentIconPrefab);
        Vector2 iconPos = new Vector2(pos.x + 60f, pos.y - 5f);
        iconObj.GetComponent<RectTransform>().anchoredPosition = iconPos;
    }
}
