/*
 * Lists the characters of one series and links to the neighbouring owned series. Load, awaited by
 * the scene, clears old elements, builds one element per character from the list response, sets
 * the series title, then sets up the prev/next buttons from the owned entries in the series
 * response. Tapping a character calls the scene with the list response to open the detail panel.
 * Prev/next call the scene with the series response, which reloads this panel for another series.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class DradavanCharacterSkinList : MonoBehaviour
{
  /// <summary>
  /// Label length cap before the ellipsis, the same as in the detail panel.
  /// </summary>
  private const int LimitCount = 8;

  [SerializeField]
  private ScrollRect scrollRect = null;

  [SerializeField]
  private CanvasGroup prevButtonCanvasGroup = null;

  [SerializeField]
  private CanvasGroup nextButtonCanvasGroup = null;

  [Header("Localization")]
  [SerializeField]
  private Text titleText = null;

  [SerializeField]
  private Text prevButtonText = null;

  [SerializeField]
  private Text nextButtonText = null;

  [Header("Prefab")]
  [SerializeField]
  private GameObject elementPrefab = null;

  private DradavanFriendsScene parent;
  private GameAssetBundleManager assetBundleManager;
  private GameTextManager textManager;
  private CanvasGroup canvasGroup;
  private DradavanFriendsSeriesResponseJSON seriesJSON;
  private DradavanFriendsListResponseJSON listJSON;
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

  public IEnumerator Load(DradavanFriendsSeriesResponseJSON seriesJSON, DradavanFriendsListResponseJSON listJSON)
  {
    this.seriesJSON = seriesJSON;
    this.listJSON = listJSON;

    // delete
    foreach (Transform child in scrollRect.content)
    {
      Destroy(child.gameObject);
    }

    for (int i = 0; i < listJSON.response.total; i++)
    {
      var data = listJSON.response.character_list[i];
      var element = Instantiate(elementPrefab).GetComponent<DradavanCharacterSkinListElement>();
      element.transform.SetParent(scrollRect.content, false);
      // rare_id feeds the star display, and an is_have value above zero unlocks the icon and
      // button.
      element.Init(this, data.character_id, (data.is_have > 0), data.rare_id, assetBundleManager);
    }

    textManager.SetText(titleText, "CHARACTER_SERIES_" + listJSON.response.series_id, 32);

    // navigation
    int index = 0;

    // Owned series ids in response order. For example, owned ids 1, 4 and 7 with current id 4 give
    // prev 1 and next 7.
    int[] haveSeriesList = seriesJSON.response.series_list.Where(series => series.is_have > 0)
                                                          .Select(series => series.series_id)
                                                          .ToArray();

    index = Array.IndexOf(haveSeriesList, listJSON.response.series_id);

    // The first owned series has no previous one, so that button is hidden and disabled; unlike
    // the detail panel, there are no arrow objects to toggle here.
    if (index == 0)
    {
      prevButtonCanvasGroup.alpha = 0;
      prevButtonCanvasGroup.interactable = false;
    }
    else
    {
      prevId = haveSeriesList[index - 1];
      var key = "CHARACTER_SERIES_" + prevId;
      textManager.SetText(prevButtonText, key, 24);
      LimitText(prevButtonText);
      prevButtonCanvasGroup.alpha = 1;
      prevButtonCanvasGroup.interactable = true;
    }

    // The last owned series hides the next button, and with only one owned series both buttons are
    // hidden.
    if (index == haveSeriesList.Length - 1)
    {
      nextButtonCanvasGroup.alpha = 0;
      nextButtonCanvasGroup.interactable = false;
    }
    else
    {
      nextId = haveSeriesList[index + 1];
      var key = "CHARACTER_SERIES_" + nextId;
      textManager.SetText(nextButtonText, key, 24);
      LimitText(nextButtonText);
      nextButtonCanvasGroup.alpha = 1;
      nextButtonCanvasGroup.interactable = true;
    }
    yield return null;
  }

  private void LimitText(Text text)
  {
    // For example, a 12-character title becomes its first 8 characters plus "…".
    if (text.text.Length > LimitCount)
    {
      text.text = text.text.Remove(LimitCount);
      text.text += "…";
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

  /// <summary>
  /// Element taps carry a character id and pass on the list response that the detail panel
  /// navigates with.
  /// </summary>
  public void OnClickElement(int id)
  {
    parent.SelectCharacterSkin(id, listJSON);
  }

  public void OnClickPrevButton()
  {
    parent.SelectCharacter(prevId, seriesJSON);
  }

  public void OnClickNextButton()
  {
    parent.SelectCharacter(nextId, seriesJSON);
  }
}
