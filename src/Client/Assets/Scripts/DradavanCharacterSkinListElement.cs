/*
 * One character tile in a series. Init stores the id, hides the rarity display and starts an icon
 * load. Once the icon has loaded, the tile becomes clickable for owned characters and shows their
 * stars, and OnClick reports the id to the parent list.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DradavanCharacterSkinListElement : MonoBehaviour
{
  [SerializeField]
  private Image thumbnail = null;

  [SerializeField]
  private GameObject rarityObject = null;

  [SerializeField]
  private GameObject[] starObject = null;

  private DradavanCharacterSkinList parent;

  private int id;

  public void Init(DradavanCharacterSkinList parent, int id, bool unlocked, int rarity, GameAssetBundleManager assetBundleManager)
  {
    this.parent = parent;

    this.id = id;

    // Kept hidden until InitInternal decides, so no stars show while the icon loads.
    rarityObject.SetActive(false);

    StartCoroutine(InitInternal(unlocked, rarity, assetBundleManager));
  }

  private IEnumerator InitInternal(bool unlocked, int rarity, GameAssetBundleManager assetBundleManager)
  {
    GameAssetBundleLoader<Texture2D> loader = unlocked ? assetBundleManager.CharacterIcon(id) : assetBundleManager.CharacterLockedIcon();
    yield return loader.Load();

    thumbnail.sprite = Sprite.Create(loader.asset, new Rect(0.0f, 0.0f, loader.asset.width, loader.asset.height), Vector2.zero);
    thumbnail.color = Color.white;
    thumbnail.raycastTarget = true;
    thumbnail.GetComponent<Button>().interactable = unlocked;

    foreach (GameObject child in starObject)
    {
      child.SetActive(false);
    }

    // For example, rarity 2 lights stars 0 and 1. Locked characters show none, because
    // rarityObject stays off for them.
    for (var i = 0; i < rarity; i++)
    {
      starObject[i].SetActive(true);
    }

    rarityObject.SetActive(unlocked);
  }

  public void OnClick()
  {
    parent.OnClickElement(id);
  }
}
