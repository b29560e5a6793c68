/*
 * Shows one localized tutorial message, with an arrow on a target object if one is given. It waits
 * for OnClickNext, destroys its own GameObject and records the tutorial as seen in save data.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面ごとのチュートリアル。ステップの説明を見せ、タップで閉じたら済みとして保存する
/// 0, 1: マイページ  2: 箱庭編集  4: パズル
/// </summary>
public class TutorialManager : MonoBehaviour {
  [SerializeField] private Text naviText;
  [SerializeField] private GameObject naviArrow;

  private bool isNext;

  public IEnumerator Init(int step, GameManager gameManager, GameObject target = null) {
    yield return Play("TUTORIAL_STEP_" + step, gameManager, target);

    // Only steps 0, 1, 2 and 4 save a flag; any other step is shown but not recorded.
    switch (step) {
      case 0:
        gameManager.saveData.TutorialMypageFirst = 1;
        break;
      case 1:
        gameManager.saveData.TutorialMypageSecond = 1;
        break;
      case 2:
        gameManager.saveData.TutorialEdit = 1;
        break;
      case 4:
        gameManager.saveData.TutorialPuzzle = 1;
        break;
    }
  }

  public IEnumerator Init(GameTutorial.Type type, GameManager gameManager) {
    // DradavanCharacter gives the key TUTORIAL_DRADAVANCHARACTER.
    yield return Play("TUTORIAL_" + type.ToString().ToUpper(), gameManager, null);
    gameManager.saveData.TutorialDradavan = GameTutorial.BooleanState.True;
  }

  private IEnumerator Play(string key, GameManager gameManager, GameObject target) {
    gameManager.text.SetText(naviText, key);
    naviArrow.SetActive(target != null);
    if (target != null) {
      naviArrow.transform.position = target.transform.position;
    }

    // Reset before waiting, so an earlier click does not close the new message.
    isNext = false;
    yield return new WaitUntil(() => isNext);
    Destroy(gameObject);
  }

  public void OnClickNext() {
    isNext = true;
  }
}
