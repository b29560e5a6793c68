/*
 * Shows the grid of character series and forwards a tap on one of them to the scene. Init caches
 * the dependencies and sets the localized title. Load, given the series response, adds one element
 * per series. OnClickElement hands the chosen id plus that response to the scene, so the next
 * panel can navigate among owned series.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class DradavanCharacterList : MonoBehaviour
{
  [SerializeField]
  private ScrollRect scrollRect = null;

  [Header("Localization")]
  [SerializeField]
  private Text titleText = null;

  [Header("Prefab")]
  [SerializeField]
  private GameObject elementPrefab = null;

  private DradavanFriendsScene parent;
  private GameAssetBundleManager assetBundleManager;
  private GameTextManager textManager;
  private CanvasGroup canvasGroup;
  private DradavanFriendsSeriesResponseJSON seriesJSON;

  public bool isShowing { get; private set; }

  public void Init(DradavanFriendsScene parent, GameAssetBundleManager assetBundleManager, GameTextManager textManager)
  {
    this.parent = parent;
    this.assetBundleManager = assetBundleManager;
    this.textManager = textManager;

    canvasGroup = GetComponent<CanvasGroup>();

    //localization
    textManager.SetText(titleText, "DRADAVAN_CHARACTER_LIST", 32);
  }

  /// <summary>
  /// Creates total elements, reading series_list by index, and clears no existing children, so each
  /// call appends.
  /// </summary>
  public void Load(DradavanFriendsSeriesResponseJSON seriesJSON)
  {
    this.seriesJSON = seriesJSON;

    for (int i = 0; i < seriesJSON.response.total; i++)
    {
      var data = seriesJSON.response.series_list[i];
      var element = Instantiate(elementPrefab).GetComponent<DradavanCharacterListElement>();
      element.transform.SetParent(scrollRect.content, false);
      // An is_have value above zero marks a series as owned, and the element uses that to pick its
      // icon and whether it can be clicked.
      element.Init(this, data.series_id, (data.is_have > 0), assetBundleManager, textManager);
    }
  }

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

  public void OnClickElement(int id)
  {
    parent.SelectCharacter(id, seriesJSON);
  }
}
