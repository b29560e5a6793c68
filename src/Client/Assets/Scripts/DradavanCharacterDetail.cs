/*
 * Shows one character's detail panel: thumbnail, series title, rarity stars, description, present
 * items, and prev/next buttons that step through owned characters. Init must run before Load or
 * Show, since it caches the scene, the managers and the CanvasGroup. The scene awaits Load and
 * then calls Show. The prev/next handlers pass the stored list response back to the scene, which
 * reloads this panel for the neighbouring character.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class DradavanCharacterDetail : MonoBehaviour
{
  /// <summary>
  /// Maximum number of characters kept in a nav button label before an ellipsis is appended.
  /// </summary>
  private const int LimitCount = 8;

  [SerializeField]
  private Image thumbnail = null;

  [SerializeField]
  private GameObject[] starObject = null;

  [SerializeField]
  private RectTransform presentList = null;

  [SerializeField]
  private GameObject prevArrowObject = null;

  [SerializeField]
  private GameObject nextArrowObject = null;

  [SerializeField]
  private CanvasGroup prevButtonCanvasGroup = null;

  [SerializeField]
  private CanvasGroup nextButtonCanvasGroup = null;

  [Header("Localization")]
  [SerializeField]
  private Text titleText = null;

  [SerializeField]
  private Text descriptionText = null;

  [SerializeField]
  private Text presentText = null;

  [SerializeField]
  private Text prevButtonText = null;

  [SerializeField]
  private Text nextButtonText = null;

  [Header("Prefab")]
  [SerializeField]
  private GameObject presentElementPrefab = null;

  private DradavanFriendsScene parent;
  private GameAssetBundleManager assetBundleManager;
  private GameTextManager textManager;
  private CanvasGroup canvasGroup;
  private DradavanFriendsListResponseJSON listJSON;
  /// <summary>
  /// Ids of the neighbouring owned characters, set by Load only when such a neighbour exists.
  /// </summary>
  private int prevId;
  private int nextId;

  public bool isShowing { get; private set; }

  public void Init(DradavanFriendsScene parent, GameAssetBundleManager assetBundleManager, GameTextManager textManager)
  {
    this.parent = parent;
    this.assetBundleManager = assetBundleManager;
    this.textManager = textManager;

    canvasGroup = GetComponent<CanvasGroup>();
  }

  public IEnumerator Load(DradavanFriendsListResponseJSON listJSON, DradavanFriendsDetailResponseJSON detailJSON)
  {
    this.listJSON = listJSON;

    // delete
    foreach (Transform child in presentList)
    {
      Destroy(child.gameObject);
    }

    // thumbnail
    GameAssetBundleLoader<Texture2D> thumbnailLoader = assetBundleManager.CharacterThumbnail(detailJSON.response.character_id);
    // Waits for the texture so that the sprite below can use its width and height.
    yield return thumbnailLoader.Load();

    textManager.SetText(titleText, "CHARACTER_SERIES_" + detailJSON.response.series_id, 32);

    // The sprite covers the whole texture with a bottom-left pivot, and SetNativeSize then sizes
    // the image to match it.
    thumbnail.sprite = Sprite.Create(thumbnailLoader.asset,
                                     new Rect(0.0f, 0.0f, thumbnailLoader.asset.width, thumbnailLoader.asset.height),
                                     Vector2.zero);
    thumbnail.SetNativeSize();

    //rarity
    foreach (GameObject child in starObject)
    {
      child.SetActive(false);
    }

    // Stars are reset and then the first rare_id are shown; for example, rare_id 3 lights stars 0
    // to 2.
    for (var i = 0; i < detailJSON.response.rare_id; i++)
    {
      starObject[i].SetActive(true);
    }

    // description
    textManager.SetText(descriptionText, "CHARACTER_" + detailJSON.response.character_id, 32);

    // present
    textManager.SetRawText(presentText, "プレゼント", 28);

    for (var i = 0; i < detailJSON.response.present_item.Length; i++)
    {
      DradavanFriendsDetailResponseJSON.PresentItem data = detailJSON.response.present_item[i];

      var element = Instantiate(presentElementPrefab).GetComponent<DradavanCharacterPresentElement>();
      element.transform.SetParent(presentList, false);
      // Each present's icon load is awaited before the next one is created, so the icons load one
      // at a time in response order.
      yield return element.Init(data.goods_type_id, data.goods_id, data.give_count, assetBundleManager);
    }

    // navigation
    int index = 0;

    // Owned character ids in list order. Prev/next step through this array, so unowned characters
    // are skipped.
    int[] haveCharacterList = listJSON.response.character_list.Where(character => character.is_have > 0)
                                                              .Select(character => character.character_id)
                                                              .ToArray();

    index = System.Array.IndexOf(haveCharacterList, detailJSON.response.character_id);

    // At index 0 there is no previous owned character, so that button is hidden and made
    // non-interactable.
    if (index == 0)
    {
      prevArrowObject.SetActive(false);
      prevButtonCanvasGroup.alpha = 0;
      prevButtonCanvasGroup.interactable = false;
    }
    else
    {
      prevId = haveCharacterList[index - 1];
      var key = "CHARACTER_" + prevId;
      textManager.SetText(prevButtonText, key, 24);
      LimitText(prevButtonText);
      prevArrowObject.SetActive(true);
      prevButtonCanvasGroup.alpha = 1;
      prevButtonCanvasGroup.interactable = true;
    }

    // The same applies to the last owned character and the next button; with a single owned
    // character, both buttons are hidden.
    if (index == haveCharacterList.Length - 1)
    {
      nextArrowObject.SetActive(false);
      nextButtonCanvasGroup.alpha = 0;
      nextButtonCanvasGroup.interactable = false;
    }
    else
    {
      nextId = haveCharacterList[index + 1];
      var key = "CHARACTER_" + nextId;
      textManager.SetText(nextButtonText, key, 24);
      LimitText(nextButtonText);
      nextArrowObject.SetActive(true);
      nextButtonCanvasGroup.alpha = 1;
      nextButtonCanvasGroup.interactable = true;
    }
    yield return null;
  }

  private void LimitText(Text text)
  {
    // For example, a 10-character name keeps its first 8 characters plus "…", and names of 8 or
    // fewer characters are left alone.
    if (text.text.Length > LimitCount)
    {
      text.text = text.text.Remove(LimitCount);
      text.text += "…";
    }
  }

  /// <summary>
  /// Visibility and input are switched through the CanvasGroup, which leaves the GameObject active;
  /// isShowing tells the scene's back button which panel is up.
  /// </summary>
  public void Show()
  {
    canvasGroup.alpha = 1;
    canvasGroup.interactable = true;
    canvasGroup.blocksRaycasts = true;
    isShowing = true;
  }

  public void Hide()
  {
    canvasGroup.alpha = 0;
    canvasGroup.interactable = false;
    canvasGroup.blocksRaycasts = false;
    isShowing = false;
  }

  /// <summary>
  /// Passes the same list response, so the reloaded panel can compute its neighbours again.
  /// </summary>
  public void OnClickPrevButton()
  {
    parent.SelectCharacterSkin(prevId, listJSON);
  }

  public void OnClickNextButton()
  {
    parent.SelectCharacterSkin(nextId, listJSON);
  }
}
