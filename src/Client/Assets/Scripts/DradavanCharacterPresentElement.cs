/*
 * One present row: Init is a coroutine the caller awaits, which loads the icon for the goods type
 * and id and shows the count, for example 3 as "x3".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DradavanCharacterPresentElement : MonoBehaviour
{
  [SerializeField]
  private Image thumbnail = null;

  [SerializeField]
  private Text quantityText = null;

  public IEnumerator Init(int type, int id, int quantity, GameAssetBundleManager assetBundleManager)
  {
    var loader = assetBundleManager.Icon(GameUtil.GetIconName(type, id));
    yield return loader.Load();

    thumbnail.sprite = loader.asset;
    quantityText.text = "x" + quantity;
  }
}
