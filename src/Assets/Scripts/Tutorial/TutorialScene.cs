/*
 * Walks through the shots array one entry per OnClickNext, setting the text and sprite of each.
 * After the last shot, it changes to the area map with the parameter Enter received.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 遊び方のチュートリアルシーン。説明を1枚ずつ見せ、最後まで見たらエリアマップへ
/// </summary>
public class TutorialScene : IGameScene {
  [SerializeField] private TutorialShot[] shots;
  [SerializeField] private Text naviText;
  [SerializeField] private Image playingImage;

  private Parameter parameter;
  private int index;

  public class Parameter : IGameSceneParameter {
    public bool isReplay;
    public AreaMapScene.Parameter areaMapParameter;

    public Parameter(bool isReplay, AreaMapScene.Parameter areaMapParameter) {
      this.isReplay = isReplay;
      this.areaMapParameter = areaMapParameter;
    }
  }

  public override IEnumerator Enter(IGameSceneParameter param) {
    parameter = (Parameter)param;
    index = 0;
    // shots needs at least one entry, since ShowShot reads shots[0] here.
    ShowShot();
    yield break;
  }

  private void ShowShot() {
    naviText.text = shots[index].naviText;
    playingImage.sprite = shots[index].playingImage;
  }

  public void OnClickNext() {
    index++;
    if (index < shots.Length) {
      ShowShot();
    } else {
      gameManager.scene.ChangeScene(GameSceneName.AreaMap, parameter.areaMapParameter);
    }
  }
}
