// Stand-in for Unity IAP (UnityEngine.Purchasing): no store. The catalog is read from <data>/IAPProductCatalog.json
// (Unity's form: {"products":[{"id":..., "googlePrice":{"num":...}}]}). A purchase is never paid: it fails, unless a
// test's own call (UnityEngine.StandIn.Store.PayNext) pays it. The store's answer reaches the handlers that the
// Inspector wires to the IAPButton's events (OnPurchaseComplete, OnPurchaseFailed on the button's parents).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
	public enum PurchaseFailureReason { PurchasingUnavailable, UserCancelled, Unknown }

	public class ProductDefinition
	{
		public string id;
	}

	public class ProductMetadata
	{
		public string localizedPriceString;
		public string isoCurrencyCode;
		public decimal localizedPrice;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public string transactionID;
		public string receipt;
	}

	[System.Serializable]
	public class Price
	{
		public decimal value;
		// as Unity keeps it in the file (JsonUtility reads no decimal)
		[SerializeField]
		internal double num;
	}

	[System.Serializable]
	public class ProductCatalogItem
	{
		public string id;
		public Price googlePrice;
	}

	[System.Serializable]
	public class ProductCatalog
	{
		[SerializeField]
		List<ProductCatalogItem> products = new List<ProductCatalogItem>();

		public ICollection<ProductCatalogItem> allProducts { get { return products; } }

		public static ProductCatalog LoadDefaultCatalog()
		{
			var path = Path.Combine(Settings.DataPath, "IAPProductCatalog.json");
			var catalog = File.Exists(path) ? JsonUtility.FromJson<ProductCatalog>(File.ReadAllText(path)) : new ProductCatalog();
			foreach (var item in catalog.products) {
				item.googlePrice.value = (decimal)item.googlePrice.num;
			}
			return catalog;
		}
	}

	// the buy button of a product
	public class IAPButton : MonoBehaviour
	{
		public string productId;

		// the button's tap: the store is asked; it answers on a later frame
		public void PurchaseProduct()
		{
			StartCoroutine(Purchase());
		}

		IEnumerator Purchase()
		{
			yield return null;
			ProductCatalogItem item = null;
			foreach (var each in ProductCatalog.LoadDefaultCatalog().allProducts) {
				if (each.id == productId) {
					item = each;
				}
			}
			var price = item != null ? item.googlePrice.value : 0;
			var product = new Product {
				definition = new ProductDefinition { id = productId },
				metadata = new ProductMetadata { localizedPrice = price, localizedPriceString = "¥" + price.ToString("#,0"), isoCurrencyCode = "JPY" }
			};
			if (item == null || !Store.Paid(productId)) {
				Answer("OnPurchaseFailed", product, PurchaseFailureReason.PurchasingUnavailable);
				yield break;
			}
			product.transactionID = "GPA." + System.Guid.NewGuid().ToString("N");
			product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + productId + "\"}";
			Answer("OnPurchaseComplete", product);
		}

		// the event's handler as the Inspector wires it: the method of that name on the button or a parent
		void Answer(string method, params object[] args)
		{
			var types = System.Array.ConvertAll(args, a => a.GetType());
			for (var t = transform; t != null; t = t.parent) {
				foreach (var component in t.gameObject.GetComponents<MonoBehaviour>()) {
					var handler = component.GetType().GetMethod(method, types);
					if (handler != null) {
						handler.Invoke(component, args);
						return;
					}
				}
			}
		}
	}
}

namespace UnityEngine.StandIn
{
	// the store's payment sheet: only a test's own call pays
	public static class Store
	{
		static readonly HashSet<string> paying = new HashSet<string>();

		// the next purchase of the product is paid
		public static void PayNext(string productId)
		{
			paying.Add(productId);
		}

		internal static bool Paid(string productId)
		{
			return paying.Remove(productId);
		}
	}
}
