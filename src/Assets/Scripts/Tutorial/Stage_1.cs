/*
 * Tap target for the tutorial's first stage that passes the stage data from Init to the
 * AreaMapScene on the object tagged "GameScene"; Init must run before OnClick.
 */
using UnityEngine;

public class Stage_1 : MonoBehaviour {
  private AreaMapScene areaMapScene;
  private QuestListResponseJSON.Result data;

  public void Init(QuestListResponseJSON.Result data) {
    this.data = data;
    areaMapScene = GameObject.FindWithTag("GameScene").GetComponent<AreaMapScene>();
  }

  public void OnClick() {
    areaMapScene.OnStageSelect(data);
  }
}
