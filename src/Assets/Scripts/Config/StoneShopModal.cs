/*
 * Builds the stone shop list from the default Unity IAP product catalog, asks the server which of
 * those products are on sale and with what contents, and keeps only the elements the server filled
 * in. One element is created for each catalog product and keyed by product id. Server rows set the
 * element's amounts, and elements whose exists flag stays false are destroyed. A purchase tap
 * opens a loading overlay that the completion or failure callback later closes. A completed
 * purchase is saved as an unprocessed receipt before purchasing.Process runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class StoneShopModal: IModal {
  [SerializeField] private ScrollRect scrollRect;
  [SerializeField] private Text noLongerAvailableText;

  [Header("Prefab")]
  [SerializeField] private GameObject stoneShopElementPrefab;

  private Transform parent;
  private GameManager gameManager;
  private LoadingModal loading;

  /// <summary>
  /// Yielding this coroutine lasts until the modal is closed, since it ends by waiting while
  /// isOpening holds.
  /// </summary>
  public IEnumerator Open(Transform parent, GameManager gameManager) {
    this.parent = parent;
    this.gameManager = gameManager;

    var loading = gameManager.modal.CreateLoading();
    loading.Open(parent);

    var elementMap = new Dictionary<string, StoneShopElement>();
    var catalog = ProductCatalog.LoadDefaultCatalog();
    var productIdList = new List<string>();
    foreach (var product in catalog.allProducts) {
      var element = Instantiate(stoneShopElementPrefab).GetComponent<StoneShopElement>();
      // The shown price is the catalog's Google price with thousands separators, so 1200 becomes
      // "1,200".
      element.Init(this, gameManager, product.id, product.googlePrice.value.ToString("#,0"));
      // Dictionary.Add throws on a repeated key, so catalog product ids must be unique.
      elementMap.Add(product.id, element);
      productIdList.Add(product.id);
    }

    var request = gameManager.api.Post(new StoreProductRequestJSON(productIdList.ToArray()));
    yield return request.Send();
    foreach (var response in request.result.response) {
      StoneShopElement element;
      // Server rows whose product id is not in the catalog are ignored.
      if (elementMap.TryGetValue(response.product_id, out element)) {
        element.SetAmount(response.goods_type_id, response.goods_id, response.quantity_pay, response.quantity_free);
      }
    }

    // Elements are ordered by their id before being placed into the scroll content.
    var elementList = elementMap.Select(kvp => kvp.Value).OrderBy(elem => elem.id).ToList();
    for (int i = 0; i < elementList.Count; i++) {
      var element = elementList[i];
      if (element.exists) {
        element.transform.SetParent(scrollRect.content, false);
      } else {
        Destroy(element.gameObject);
      }
    }
    // The unavailable message appears only when the server returns no rows at all; rows that match
    // no catalog product still hide it.
    noLongerAvailableText.gameObject.SetActive(request.result.response.Length == 0);

    loading.Close();

    transform.SetParent(parent, false);
    yield return Show();
    yield return new WaitWhile(() => isOpening);
  }

  public void OnClickCloseButton() {
    StartCoroutine(Hide());
  }

  public void OnClickPurchaseButton() {
    // Kept in the field so the purchase callbacks can close this same overlay.
    loading = gameManager.modal.CreateLoading();
    loading.Open(parent);
  }

  public void OnPurchaseComplete(Product product) {
    // The list is read, added to, and assigned back, so the saveData setter receives the changed
    // list.
    UnprocessedReceiptList list = gameManager.saveData.unprocessedReceiptList;
    // decimal.ToInt32 truncates the localized price toward zero, so 120.99 is stored as 120.
    list.Add(
        product.definition.id,
        product.metadata.localizedPriceString,
        product.metadata.isoCurrencyCode,
        product.transactionID,
        product.receipt,
        decimal.ToInt32(product.metadata.localizedPrice));
    gameManager.saveData.unprocessedReceiptList = list;
    StartCoroutine(OnPurchaseCompleteInternal());
  }

  private IEnumerator OnPurchaseCompleteInternal() {
    yield return gameManager.purchasing.Process();
    var modal = gameManager.modal.CreateAlert();
    yield return modal.OpenWithRawText(parent, "購入しました！");
    // The overlay from OnClickPurchaseButton stays up until the success alert has been dismissed.
    loading.Close();
  }

  public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
    var modal = gameManager.modal.CreateAlert();
    StartCoroutine(modal.OpenWithRawText(parent, "購入できませんでした。"));
    loading.Close();
  }
}
