// Stand-in for Unity IAP (UnityEngine.Purchasing): no store. The catalog is read from <data>/IAPProductCatalog.json
// ({"products":[{"id":..., "googlePrice":{"value":...}}]}); nothing is ever paid.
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
			return File.Exists(path) ? JsonUtility.FromJson<ProductCatalog>(File.ReadAllText(path)) : new ProductCatalog();
		}
	}

	// the buy button of a product
	public class IAPButton : MonoBehaviour
	{
		public string productId;
	}
}
