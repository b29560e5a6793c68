using UnityEngine;
using UnityEngine.UI;

public class ScenarioIconGenerator : BaseAreaMapIconGenerator {
    [SerializeField]
    GameObject scenarioIconPrefab;

    public void CreateIcon(Vector2 pos, int novelID) {
        GameObject obj2 = Create(scenarioIconPrefab);
        Vector2 pos2 = new Vector2(pos.x - 70f, pos.y + 40f);
        obj2.GetComponent<RectTransform>().anchoredPosition = pos2;
        obj2.GetComponent<Button>().onClick.AddListener(() => OnClick(novelID));
    }

    void OnClick(int novelID) {
        AreaMapScene areaMapScene = GameObject.FindWithTag("GameScene").GetComponent<AreaMapScene>();
        StartCoroutine(areaMapScene.OnScenario(novelID));
    }
}
