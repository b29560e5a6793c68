/*
 * Spawns scenario icons 70 left and 40 up from the given position. Clicking one finds the
 * GameScene-tagged object's AreaMapScene and plays that novel through OnScenario, which mutes the
 * map music meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScenarioIconGenerator : BaseAreaMapIconGenerator {
    [SerializeField]
    GameObject scenarioIconPrefab;

    public void CreateIcon(Vector2 pos, int novelID) {
        GameObject iconObj = Create(scenarioIconPrefab);
        Vector2 iconPos = new Vector2(pos.x - 70f, pos.y + 40f);
        iconObj.GetComponent<RectTransform>().anchoredPosition = iconPos;
        iconObj.GetComponent<Button>().onClick.AddListener(() => OnClick(novelID));
    }

    void OnClick(int novelID) {
        AreaMapScene areaMapScene = GameObject.FindWithTag("GameScene").GetComponent<AreaMapScene>();
        StartCoroutine(areaMapScene.OnScenario(novelID));
    }
}
