/*
 * The first time the object's InputField is selected, finds its caret child, named after the
 * object plus " Input Caret", and moves it up by 20 units. isCalled stops later selections from
 * shifting it further.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FixInputFieldCaret : MonoBehaviour, ISelectHandler {
  private bool isCalled;

  public void OnSelect(BaseEventData eventData) {
    if (isCalled) {
      return;
    }

    var inputField = GetComponent<InputField>();
    if (inputField != null) {
      var caret = (RectTransform)transform.Find(gameObject.name + " Input Caret");
      caret.anchoredPosition = new Vector2(caret.anchoredPosition.x, caret.anchoredPosition.y + 20);
      isCalled = true;
    }
  }
}
