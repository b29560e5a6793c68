/*
 * Lists cart items in a scroll view and submits them as one purchase. Init must run first, because
 * it stores the shared quantity map and creates the element lists and events that Show, Render and
 * Purchase use. Show activates the view, rebuilds the rows from the map and raises onShow, while
 * Hide deactivates it and raises onHide. Row objects are pooled: Render moves every active row
 * onto the inactive stack and reuses those before instantiating new ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CartViewEvent : UnityEvent {}

public class CartView : MonoBehaviour
{
  [SerializeField]
  private ScrollRect scrollRect = null;

  [Header("Prefab")]
  [SerializeField]
  private GameObject shopElementPrefab = null;

  private GameManager gameManager;

  private GardenView garden;

  private Canvas canvas;

  /// <summary>
  /// Entries are keyed by int, and only entries with a positive quantity become rows or are bought.
  /// </summary>
  private Dictionary<int, ShopElementData> dataMap;

  private List<ShopElement> activeElementList;

  private Stack<ShopElement> inactiveElementList;

  public CartViewEvent onShow { get; private set; }

  public CartViewEvent onHide { get; private set; }

  /// <summary>
  /// True once Render has produced at least one row.
  /// </summary>
  public bool hasElement { get { return activeElementList.Count > 0; } }

  public void Init(GameManager gameManager, GardenView garden, Canvas canvas, Dictionary<int, ShopElementData> dataMap)
  {
    this.gameManager = gameManager;

    this.garden = garden;

    this.canvas = canvas;

    this.dataMap = dataMap;

    activeElementList = new List<ShopElement>();

    inactiveElementList = new Stack<ShopElement>();

    onShow = new CartViewEvent();

    onHide = new CartViewEvent();
  }

  public void Show()
  {
    gameObject.SetActive(true);

    Render();

    onShow.Invoke();
  }

  private void Render()
  {
    // Walks backward so that RemoveAt(i) never shifts an entry that has not been visited yet.
    for (var i = activeElementList.Count - 1; i >= 0; i--)
    {
      var element = activeElementList[i];
      element.Hide();
      inactiveElementList.Push(element);
      activeElementList.RemoveAt(i);
    }

    foreach (var dataPair in dataMap)
    {
      ShopElementData data = dataPair.Value;

      // For example, quantities 2, 0 and 1 yield two rows, because the zero entry is skipped.
      if (data.quantity <= 0)
      {
        continue;
      }

      ShopElement element;

      if (inactiveElementList.Count > 0)
      {
        element = inactiveElementList.Pop();
      }
      else
      {
        element = Instantiate(shopElementPrefab).GetComponent<ShopElement>();
        element.transform.SetParent(scrollRect.content, false);
        element.Init(gameManager, garden);
      }

      // The thumbnail load runs as its own coroutine and is not awaited before element.Show.
      StartCoroutine(data.LoadThumbnail(gameManager.assetBundle));
      element.Show(data);

      activeElementList.Add(element);
    }
  }

  public void Hide()
  {
    gameObject.SetActive(false);

    onHide.Invoke();
  }

  /// <summary>
  /// Sends every positive-quantity entry in one buy request, applies the result to game data, then
  /// saves the garden export. The loading modal stays open across both requests, and the shop scene
  /// reloads only after the alert coroutine finishes.
  /// </summary>
  public IEnumerator Purchase()
  {
    var loading = gameManager.modal.CreateLoading();
    loading.Open(canvas.transform, false);

    var json = new ShopGoodsBuyRequestJSON();

    foreach (var pair in dataMap)
    {
      if (pair.Value.quantity > 0)
      {
        json.AddItem(pair.Value.shopId, pair.Value.quantity);
      }
    }

    var buyRequest = gameManager.api.Post(json);
    yield return buyRequest.Send();
    gameManager.data.Apply(buyRequest.result);

    gameManager.analytics.TrackShoppingEvent();

    var gardenSaveRequest = gameManager.api.Post(garden.Export ());
    yield return gardenSaveRequest.Send();

    loading.Close();

    var alert = gameManager.modal.CreateAlert();
    yield return alert.OpenWithRawText(canvas.transform, "デコを購入しました！");

    // Reload shop scene to reflect number of decoration after purchase
    gameManager.scene.ChangeScene(GameSceneName.Shop);
  }
}
