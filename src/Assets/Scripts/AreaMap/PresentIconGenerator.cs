using UnityEngine;

public class PresentIconGenerator : BaseAreaMapIconGenerator {
    [SerializeField]
    GameObject presentIconPrefab;

    public void CreateIcon(Vector2 pos) {
        GameObject obj1 = Create(presentIconPrefab);
        Vector2 pos1 = new Vector2(pos.x + 60f, pos.y - 5f);
        obj1.GetComponent<RectTransform>().anchoredPosition = pos1;
    }
}
