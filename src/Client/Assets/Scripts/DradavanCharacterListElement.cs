/*
 * A single series tile: Init stores the id and starts an icon load, and OnClick reports that id to
 * the owning list.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DradavanCharacterListElement : MonoBehaviour
{
  [SerializeField]
  private Image thumbnail = null;

  private DradavanCharacterList parent;

  private int id;

  public void Init(DradavanCharacterList parent, int id, bool unlocked, GameAssetBundleManager assetBundleManager, GameTextManager textManager)
  {
    this.parent = parent;

    this.id = id;

    StartCoroutine(InitInternal(unlocked, assetBundleManager, textManager));
  }

  private IEnumerator InitInternal(bool unlocked, GameAssetBundleManager assetBundleManager, GameTextManager textManager)
  {
    // Owned series get their own icon, and all others get the shared locked icon.
    GameAssetBundleLoader<Texture2D> loader = unlocked ? assetBundleManager.SeriesIcon(id) : assetBundleManager.CharacterLockedIcon();
    yield return loader.Load();

    thumbnail.sprite = Sprite.Create(loader.asset, new Rect(0.0f, 0.0f, loader.asset.width, loader.asset.height), Vector2.zero);
    thumbnail.color = Color.white;
    thumbnail.raycastTarget = true;
    // Color and raycast are set only after the sprite arrives, and the button stays disabled for
    // locked series.
    thumbnail.GetComponent<Button>().interactable = unlocked;
  }

  public void OnClick()
  {
    parent.OnClickElement(id);
  }
}
