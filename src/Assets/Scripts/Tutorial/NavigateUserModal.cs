/*
 * Tutorial overlay that points the user at the first stage on the area map. Init sets the guide
 * text and gives the stage's data to the Stage_1 button, so tapping it selects that stage. It then
 * parents this overlay and moves the stage image, arrow and tapping hand onto the first stage's
 * position. Each y position adds the stage's anchored y, this overlay's centre offset, and the
 * area map's vertical offset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NavigateUserModal: MonoBehaviour {
  [SerializeField] private GameObject navigateUserModalPrefab;

  [SerializeField] private Stage_1 stage_1;

  [Header("MovableObjects")]
  [SerializeField] private GameObject stage;
  [SerializeField] private GameObject naviArrow;
  [SerializeField] private GameObject tapHand;

  [Header("LocalizingTextList")]
  [SerializeField] private Text naviText;

  private float areaMapOffsetY;
  private Vector2 modalBaseStartPos;

  public IEnumerator Init(GameManager gameManager, float areaMapOffsetY, GameObject firstStage, Transform parent) {
    this.areaMapOffsetY = areaMapOffsetY;

    gameManager.text.SetText(naviText, "TUTORIAL_0");
    modalBaseStartPos = new Vector2(0, 640);
    stage_1.Init(firstStage.GetComponent<Stage>().GetData());

    transform.SetParent(parent, false);
    yield return SetNaviImagesPosition(firstStage.GetComponent<RectTransform>().anchoredPosition);
  }

  public void Close() {
    Destroy(gameObject);
  }

  private IEnumerator SetNaviImagesPosition(Vector2 pos) {
    stage.GetComponent<RectTransform>().anchoredPosition = new Vector2(
        pos.x,
        pos.y + GetCurrentCenterYPos() + areaMapOffsetY);

    // The arrow sits 124 units left of the stage, and the hand sits 88 units right of it and 28
    // units lower, all from the same base y.
    naviArrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(
        pos.x - 124,
        pos.y + GetCurrentCenterYPos() + areaMapOffsetY);

    tapHand.GetComponent<RectTransform>().anchoredPosition = new Vector2(
        pos.x + 88,
        pos.y + GetCurrentCenterYPos() - 28 + areaMapOffsetY);

    yield return null;
  }

  private float GetCurrentCenterYPos() {
    // A 1280-high rect gives 640 - 640 = 0; a 1137-high rect gives 640 - Round(568.5) = 640 - 568
    // = 72, since Mathf.Round sends .5 to the even integer.
    return modalBaseStartPos.y - Mathf.Round(gameObject.GetComponent<RectTransform>().rect.height / 2);
  }
}
